/*
 * Declares storage for LaborProtectionAllocationPlanning entities grouped under a parent: single
 * or batch save, listing by id, and deletion of everything under a parent id, each scoped by
 * applicationId.
 */
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface ILaborProtectionAllocationPlanning
    {
        /// <summary>
        /// Holds the same key string as ILaborProtectionAllocationDetailServices.Message_NotFound.
        /// </summary>
        public const string Message_NotFound = "LaborProtectionAllocationDetailNotFound";

        public Task<LaborProtectionAllocationPlanning> SaveAsync(Guid applicationId, LaborProtectionAllocationPlanning model, Guid actorId);

        public Task<List<LaborProtectionAllocationPlanning>> FindByParentIdAsync(Guid applicationId, Guid Id);

        /// <summary>
        /// Batch counterpart of SaveAsync that returns the saved list.
        /// </summary>
        public Task<List<LaborProtectionAllocationPlanning>> SaveManyAsync(Guid applicationId, List<LaborProtectionAllocationPlanning> models, Guid actorId);

        public Task<bool> DeleteManyAsyncByParentId(Guid applicationId, Guid parentId);
    }
}
