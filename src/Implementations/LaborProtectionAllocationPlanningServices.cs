/*
 * Stores planning rows that belong to an allocation detail through
 * LaborProtectionAllocationDetailId. SaveAsync wraps a single model in a list and sends it through
 * SaveManyAsync, which inserts or updates each model and commits once. DeleteManyAsyncByParentId
 * removes every planning row under one detail. Each write ends by removing the application's
 * cached "all" key.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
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
    public class LaborProtectionAllocationPlanningServices: ILaborProtectionAllocationPlanning
    {
        private const string CachePrefix = "LaborProtectionAllocationPlanning-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;

        public LaborProtectionAllocationPlanningServices(SProductionDbContext dataContext, ICacheService cacheService,ISequenceService sequenceService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }

      
        /// <summary>
        /// Runs synchronously despite the async signature and returns detached rows, or an empty
        /// list when the detail has no planning rows.
        /// </summary>
        public async Task<List<LaborProtectionAllocationPlanning>> FindByParentIdAsync(Guid applicationId, Guid parentId)
        {
            return _dbContext.LaborProtectionAllocationPlanning.Where(s => s.ApplicationId == applicationId && s.LaborProtectionAllocationDetailId == parentId).AsNoTracking().ToList();
        }
        public async Task<LaborProtectionAllocationPlanning> SaveAsync(Guid applicationId, LaborProtectionAllocationPlanning model, Guid actorId)
        {

            // The list holds exactly one item, so FirstOrDefault returns the same model object
            // that SaveManyAsync processed.
            var result = await SaveManyAsync(applicationId,new List<LaborProtectionAllocationPlanning>(){model}, actorId);
            return result.FirstOrDefault();
        }
        public async Task<List<LaborProtectionAllocationPlanning>> SaveManyAsync(Guid applicationId, List<LaborProtectionAllocationPlanning> models, Guid actorId)
        {
            foreach (var model in models)
            {
                // Looks up the row inline rather than through a FindAsync method, matching on both
                // Id and application.
                var entity = _dbContext.LaborProtectionAllocationPlanning.Where(s=>s.Id == model.Id &&s.ApplicationId==applicationId).AsNoTracking().FirstOrDefault();

                if (entity == null)
                {
                    // Unlike the other save paths in this document, the caller's Id is kept as the
                    // new row's key.
                    model.ApplicationId = applicationId;
                    model.CreatedByUserId = actorId;
                    model.CreatedOnDate = DateTime.Now;
                    model.LastModifiedByUserId = actorId;
                    model.LastModifiedOnDate = DateTime.Now;

                    _dbContext.LaborProtectionAllocationPlanning.Add(model);
                }
                else
                {
                    // Only the parent link, WorkingTimeId and Quantity are copied. ApplicationId
                    // stays as stored, since the lookup already required it to match.
                    entity.LaborProtectionAllocationDetailId = model.LaborProtectionAllocationDetailId;
                    entity.WorkingTimeId = model.WorkingTimeId;
                    entity.Quantity = model.Quantity;

                    entity.LastModifiedOnDate = DateTime.Now;
                    entity.LastModifiedByUserId = actorId;
                    // The row was read with AsNoTracking, so Update attaches it and marks every
                    // property as modified.
                    _dbContext.LaborProtectionAllocationPlanning.Update(entity);
                } 
            }
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            // Returns the caller's models; on the update path they do not reflect the LastModified
            // values set on entity.
            return models;
        }
        public async Task<bool> DeleteManyAsyncByParentId(Guid applicationId,Guid parentId)
        { 
            // The query is deferred: RemoveRange enumerates it, loads the matching rows and marks
            // them deleted. With no matches nothing is removed, and the method still returns true.
            var listRemove = _dbContext.LaborProtectionAllocationPlanning.Where(w => w.LaborProtectionAllocationDetailId == parentId && w.ApplicationId == applicationId);
            _dbContext.LaborProtectionAllocationPlanning.RemoveRange(listRemove); 
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }

        #region SupportFunctions

        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            // For example, this yields "LaborProtectionAllocationPlanning-all-" followed by the
            // application Guid.
            return string.Format("{0}{1}-{2}", CachePrefix, "all", applicationId);
        }

        #endregion
    }
}
