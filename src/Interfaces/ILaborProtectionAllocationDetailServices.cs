/*
 * Declares persistence for labor protection allocation detail entities: save with an actor, lookup
 * by id or parent id, and bulk delete that reports a bool, each scoped by applicationId.
 */
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface ILaborProtectionAllocationDetailServices
    {
        public const string Message_NotFound = "LaborProtectionAllocationDetailNotFound";

        Task<LaborProtectionAllocationDetail> SaveAsync(Guid applicationId, LaborProtectionAllocationDetail model, Guid actorId);

        Task<LaborProtectionAllocationDetail> FindAsync(Guid applicationId, Guid Id);

        /// <summary>
        /// Returns a list, so one parent id can match several details.
        /// </summary>
        Task<List<LaborProtectionAllocationDetail>> FindByParentIdAsync(Guid applicationId, Guid parentId);

        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
