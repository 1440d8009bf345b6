/*
 * Persists allocation detail rows through an EF Core context, with every query filtered by
 * applicationId. FindAsync and FindByParentIdAsync read without change tracking. The save and
 * delete methods look up each row through FindAsync, stage an add, update or remove, and commit
 * everything in one SaveChangesAsync call. They then drop the application's cached "all" key. The
 * context is the only shared state, so all changes staged during one call are committed together
 * by that call's single save.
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
    public class LaborProtectionAllocationDetailServices: ILaborProtectionAllocationDetailServices
    {
        /// <summary>
        /// Combined by BuildCacheKey into keys such as "LaborProtectionAllocationDetail-all-"
        /// followed by the application Guid.
        /// </summary>
        private const string CachePrefix = "LaborProtectionAllocationDetail-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;

        public LaborProtectionAllocationDetailServices(SProductionDbContext dataContext, ICacheService cacheService,ISequenceService sequenceService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }

        /// <summary>
        /// Has no await, so the query runs synchronously and the result comes back as a completed
        /// task. Returns null when no row matches both the application and the Id. The row is read
        /// with AsNoTracking, so it is detached and edits to it are saved only after it is passed
        /// to Update.
        /// </summary>
        public virtual async Task<LaborProtectionAllocationDetail> FindAsync(Guid applicationId, Guid Id)
        {
            return _dbContext.LaborProtectionAllocationDetail.Where(s => s.ApplicationId == applicationId && s.Id == Id).AsNoTracking().FirstOrDefault();
        }

        /// <summary>
        /// Returns every detail under one parent allocation in this application, or an empty list
        /// when there are none.
        /// </summary>
        public virtual async Task<List<LaborProtectionAllocationDetail>> FindByParentIdAsync(Guid applicationId, Guid parentId)
        {
            return _dbContext.LaborProtectionAllocationDetail.Where(s => s.ApplicationId == applicationId && s.LaborProtectionAllocationId == parentId).AsNoTracking ().ToList();
        }
        public async Task<LaborProtectionAllocationDetail> SaveAsync(Guid applicationId, LaborProtectionAllocationDetail model, Guid actorId)
        {
            // An Id with no row in this application, including one that exists under another
            // application, takes the insert branch.
            var entity = await FindAsync(applicationId, model.Id);

            if (entity == null)
            {
                // A fresh key replaces whatever Id the caller sent, so a caller-chosen Id is never
                // kept on insert.
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                await _dbContext.LaborProtectionAllocationDetail.AddAsync(model);
            }
            else
            {
                // Only the fields listed here are copied onto the stored row; any other field on
                // the model is ignored on update.
                entity.LaborProtectionAllocationId = model.LaborProtectionAllocationId;
                entity.ObjectId = model.ObjectId;
                entity.ObjectName = model.ObjectName;
                entity.AllocationBy = model.AllocationBy;
                entity.EmployeeTypeCode = model.EmployeeTypeCode;
                entity.EmployeeType = model.EmployeeType;
                entity.BomLaborProtectionId = model.BomLaborProtectionId;
                entity.BomLaborProtectionName = model.BomLaborProtectionName;
                entity.AllocationTimes = model.AllocationTimes;
                entity.TotalPlanningsValue = model.TotalPlanningsValue;


                entity.LastModifiedOnDate = DateTime.Now;
                entity.LastModifiedByUserId = actorId;
                entity.ApplicationId = applicationId;
                // The entity is detached, so Update attaches it and marks all of its properties as
                // modified.
                _dbContext.LaborProtectionAllocationDetail.Update(entity);
            }

            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            // On the update path this returns the caller's model, which does not carry the
            // LastModified values just set on entity.
            return model;
        }
        public async Task<IEnumerable<LaborProtectionAllocationDetail>> SaveManyAsync(Guid applicationId, List<LaborProtectionAllocationDetail> models, Guid actorId)
        {
            foreach (var model in models)
            {
                // Runs one lookup query per model, and every change waits for the single
                // SaveChangesAsync after the loop.
                var entity = await FindAsync(applicationId, model.Id);

                if (entity == null)
                {
                    model.Id = Guid.NewGuid();
                    model.ApplicationId = applicationId;
                    model.CreatedByUserId = actorId;
                    model.CreatedOnDate = DateTime.Now;
                    model.LastModifiedOnDate = DateTime.Now;
                    await _dbContext.LaborProtectionAllocationDetail.AddAsync(model);
                }
                else
                {
                    // The whole model is mapped over the found row, so every field but the
                    // creation fields takes the caller's values.
                    model.CreatedByUserId = entity.CreatedByUserId;
                    model.CreatedOnDate = entity.CreatedOnDate;
                    entity = AutoMapperUtils.AutoMap<LaborProtectionAllocationDetail, LaborProtectionAllocationDetail>(model);

                    // These values are set after the mapping, so they override whatever the mapped
                    // model carried.
                    entity.LastModifiedOnDate = DateTime.Now;
                    entity.LastModifiedByUserId = actorId;
                    entity.ApplicationId = applicationId;
                   // If models holds two entries with the same existing Id, this tracks a second
                   // instance with the same key, which EF Core rejects with an exception.
                   _dbContext.LaborProtectionAllocationDetail.Update(entity);
                }
            }

            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            // Returns the input list. Inserted items carry their new Ids; updated items do not
            // show the LastModified values set on the mapped copies.
            return models;
        }

        #region SupportFunctions

        /// <summary>
        /// Removes only the application's "all" key; no other keys under this prefix are touched.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            return string.Format("{0}{1}-{2}", CachePrefix, "all", applicationId);
        }

        #endregion

        /// <summary>
        /// Unknown Ids are skipped silently and the call still returns true.
        /// </summary>
        public async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Each Id is looked up separately and removals are only staged here; they are
            // committed together at the SaveChangesAsync call after the loop.
            foreach (var id in deleteIds)
            {
                var entity = await FindAsync(applicationId, id);
                if (entity != null)
                {
                    // Remove attaches the detached instance and marks it deleted.
                    _dbContext.LaborProtectionAllocationDetail.Remove(entity);

                }
            }

            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }
    }
}
