/*
 * Declares the service for LaborProtectionAllocation entities: save with an actor, find by id,
 * list by a LaborProtectionAllocationQueryModel, bulk delete, and a check over base category ids.
 */
using GALREVAN.SProduction.Business.Services;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface ILaborProtectionAllocationServices
    {
        public const string Message_NotFound = "Record not found";

        Task<LaborProtectionAllocation> SaveAsync(Guid applicationId, LaborProtectionAllocation model, Guid actorId);

        Task<LaborProtectionAllocation> FindAsync(Guid applicationId, Guid Id);

        Task<List<LaborProtectionAllocation>> ListAllAsync(Guid applicationId, LaborProtectionAllocationQueryModel model);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);

        /// <summary>
        /// Takes a list of base category ids and returns a list of Guids, rather than a bool per
        /// id.
        /// </summary>
        Task<List<Guid>> GetListBaseCategoryAvailableDelete(Guid applicationId, List<Guid> baseCategoryIds);
    }
}
