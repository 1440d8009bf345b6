/*
 * Manages allocation header rows for an application: insert or update, filtered listing, lookup by
 * Id, bulk delete, and a check of which maintenance-group Ids no allocation references. SaveAsync
 * uses FindAsync to choose between an insert and a field-by-field update. Reads use AsNoTracking,
 * so updates reattach rows through Update. SaveAsync removes the application's cached "all" key
 * after committing, while DeleteManyAsync commits without touching the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.PIM.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Services;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using GALREVAN.BaseService.Business.Sequence;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class LaborProtectionAllocationServices: ILaborProtectionAllocationServices
    {
        private const string CachePrefix = "LaborProtectionAllocation-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;

        public LaborProtectionAllocationServices(SProductionDbContext dataContext, ICacheService cacheService,ISequenceService sequenceService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }

        public virtual async Task<LaborProtectionAllocation> SaveAsync(Guid applicationId, LaborProtectionAllocation model, Guid actorId)
        {
            // Any Id without a row in this application, including an empty Guid, leads to an
            // insert.
            var entity = await FindAsync(applicationId, model.Id);

            if (entity == null)
            {
                // A fresh key replaces the caller's Id on insert.
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                model.LastModifiedByUserId = actorId;
                await _dbContext.LaborProtectionAllocation.AddAsync(model);
            }
            else
            {
                // Only these fields are copied onto the stored row; other fields on the model keep
                // their stored values.
                entity.ProductionMasterId = model.ProductionMasterId;
                entity.MaintenanceGroupId = model.MaintenanceGroupId;
                entity.MaintenanceGroupName = model.MaintenanceGroupName;
                entity.LeaderId = model.LeaderId;
                entity.LeaderName = model.LeaderName;
                entity.MemberQtyDelivery = model.MemberQtyDelivery;
                entity.MaintenanceGroupMember = model.MaintenanceGroupMember;
                entity.WorkType = model.WorkType;
                entity.WorkTypeName = model.WorkTypeName;
                entity.State = model.State;
            

                entity.LastModifiedOnDate = DateTime.Now;
                entity.LastModifiedByUserId = actorId;
                entity.ApplicationId = applicationId;
                _dbContext.LaborProtectionAllocation.Update(entity);
            }
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            // On the update path this returns the caller's model, not entity, so the new
            // LastModified values are not on the returned object.
            return model;
        }


        /// <summary>
        /// The filters are optional and are only applied when set. For example, with State set and
        /// ProductionMasterId null, the result holds every row of the application in that State.
        /// The query runs at ToList, and model itself must not be null.
        /// </summary>
        public virtual async Task<List<LaborProtectionAllocation>> ListAllAsync(Guid applicationId, LaborProtectionAllocationQueryModel model)
        {
            var query = _dbContext.LaborProtectionAllocation.Where(s => s.ApplicationId.Equals(applicationId)).AsNoTracking();
            if (model.State != null)
            {
                query = query.Where(s => s.State == model.State);
            }
            if (model.ProductionMasterId != null)
            {
                query = query.Where(s => s.ProductionMasterId == model.ProductionMasterId);
            }
            return query.ToList();
        }

        /// <summary>
        /// Runs synchronously and returns a detached row, or null when no row matches both the
        /// application and the Id.
        /// </summary>
        public async Task<LaborProtectionAllocation> FindAsync(Guid applicationId, Guid Id)
        {
            return _dbContext.LaborProtectionAllocation.Where(s => s.ApplicationId == applicationId && s.Id == Id).AsNoTracking().FirstOrDefault();
        }


        public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Unknown Ids are skipped, and all removals are committed together after the loop.
            foreach (var id in deleteIds)
            {
                var entity = await FindAsync(applicationId, id);
                if (entity != null)
                {
                    _dbContext.LaborProtectionAllocation.Remove(entity);

                }
            }

            // This path does not call InvalidCache, so the application's cached "all" key is left
            // in place after a delete.
            await _dbContext.SaveChangesAsync();
            return true;
        }

        /// <summary>
        /// Returns the Ids from baseCategoryIds that no allocation in this application uses as its
        /// MaintenanceGroupId. For example, with input [A, B] and one allocation referencing A, the
        /// result is [B]. An unused Id listed twice appears twice.
        /// </summary>
        public async Task<List<Guid>> GetListBaseCategoryAvailableDelete(Guid applicationId,List<Guid> baseCategoryIds)
        {
            var listBaseCategoryAvailableDelete = new List<Guid>();
            foreach (var id in baseCategoryIds)
            {
                    // Runs one query per Id and loads the matching rows only to check whether the
                    // count is zero.
                    if ((await _dbContext.LaborProtectionAllocation
                       .Where(x => x.ApplicationId == applicationId &&(x.MaintenanceGroupId == id)).ToListAsync()).Count == 0)
                       {
                            listBaseCategoryAvailableDelete.Add(id);
                       } 
            }
            return listBaseCategoryAvailableDelete;
        }

        #region SupportFunctions

        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        /// <summary>
        /// Builds keys such as "LaborProtectionAllocation-all-" followed by the application Guid.
        /// </summary>
        private string BuildCacheKey(Guid applicationId)
        {
            return string.Format("{0}{1}-{2}", CachePrefix, "all", applicationId);
        }

        #endregion
    }
}
