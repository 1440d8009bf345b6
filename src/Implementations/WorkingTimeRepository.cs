/*
 * Stores and reads working-time records through the Entity Framework context, and every query
 * filters by application id. ListAllAsync keeps each application's full list in the cache service.
 * SaveAsync and DeleteManyAsync remove that cache entry after committing, so the next ListAllAsync
 * reloads from the database. GetFilterAsync and FindAsync read the database directly and never
 * touch the cache.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class WorkingTimeRepository : IWorkingTimeRepository
    {
        /// <summary>
        /// BuildCacheKey combines this prefix with the application id, giving one cache entry per
        /// application.
        /// </summary>
        private const string CachePrefix = "WorkingTime-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;

        public WorkingTimeRepository(SProductionDbContext dataContext, ICacheService cacheService, ISequenceService sequenceService)
        {
            this._dbContext = dataContext;
            this._cacheService = cacheService;
            this._iSequenceService = sequenceService;
        }

        #region master get

        /// <summary>
        /// Filters are combined with AND on top of the application scope. A null ListId skips the
        /// id filter, while an empty ListId matches nothing. The StartDate filter is inclusive.
        /// Results come back as one full list in ascending WorkingDate order, with no paging.
        /// </summary>
        public virtual async Task<List<WorkingTime>> GetFilterAsync(Guid applicationId, WorkingTimeQueryModel model)
        {
            var query = _dbContext.WorkingTimes.Where(s => s.ApplicationId.Equals(applicationId));
            if (model.ListId != null)
            {
                query = query.Where(s => model.ListId.Contains(s.Id));
            }
            if (model.Year.HasValue)
            {
                // Only the calendar year of WorkingDate is compared, so a Year of N keeps every
                // record dated anywhere within year N.
                query = query.Where(s => s.WorkingDate.Year == model.Year);
            }

            if (model.StartDate.HasValue)
            {
                query = query.Where(s => s.WorkingDate >= model.StartDate);
            }

            QueryUtils.FormatSortInput(model.Sort);
            return await query
                .OrderBy(s => s.WorkingDate)
                .ToListAsync();
        }

        /// <summary>
        /// The cached list holds every record of the application. Within this class, only SaveAsync
        /// and DeleteManyAsync clear the entry, through InvalidCache.
        /// </summary>
        public virtual async Task<IEnumerable<WorkingTime>> ListAllAsync(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            return await _cacheService.GetOrCreate(cacheKey, async () =>
            {
                return await _dbContext.WorkingTimes
                    .Where(s => s.ApplicationId.Equals(applicationId))
                    .ToListAsync();
            });
        }

        /// <summary>
        /// Returns null when no record has that id within the application, so an id that belongs to
        /// another application is treated as absent.
        /// </summary>
        public virtual async Task<WorkingTime> FindAsync(Guid applicationId, Guid id)
        {
            return _dbContext.WorkingTimes
                .Where(s => s.ApplicationId == applicationId && s.Id == id)
                .FirstOrDefault();
        }
        #endregion

        #region DB Action change
        public virtual async Task<WorkingTime> SaveAsync(Guid applicationId, WorkingTime model, Guid actorId)
        {
            // The lookup is untracked, so the mapped copy later passed to Update is the only
            // instance the context tracks for this id. Because the lookup is scoped by
            // application, a matching id from another application counts as missing and leads to
            // an insert.
            var entity = _dbContext.WorkingTimes
                .Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking()
                .FirstOrDefault();

            // create new
            if (entity == null)
            {
                // Any id the caller supplied is replaced when no stored record matches, so the
                // returned model carries the newly generated id.
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                await _dbContext.WorkingTimes.AddAsync(model);
            }
            else
            {
                // update
                model.CreatedByUserId = entity.CreatedByUserId;
                // Together with the line above, this copies the stored creation fields onto model
                // before mapping, so an update keeps the original creator and creation time.
                model.CreatedOnDate = entity.CreatedOnDate;
                // The modification stamps and the application id are set on the mapped entity, not
                // on model. On update, the object this method returns therefore keeps the caller's
                // values for those fields.
                entity = AutoMapperUtils.AutoMap<WorkingTime, WorkingTime>(model);
                entity.LastModifiedOnDate = DateTime.Now;
                entity.LastModifiedByUserId = actorId;
                entity.ApplicationId = applicationId;

                _dbContext.WorkingTimes.Update(entity);
            }
            // The cache entry is cleared only after the commit returns; if SaveChangesAsync
            // throws, the cached list stays as it was.
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return model;
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Ids with no matching record, or belonging to another application, are skipped
            // without error, and an empty array removes nothing. The method returns true whenever
            // it does not throw.
            var items = _dbContext.WorkingTimes.Where(wc => deleteIds.Any(d => d == wc.Id) && wc.ApplicationId == applicationId);
            _dbContext.WorkingTimes.RemoveRange(items);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }
        #endregion


        /// <summary>
        /// Can be called from outside the class to make the next ListAllAsync reload this
        /// application's records from the database.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            // For example, an application id g gives the key "WorkingTime-all-g".
            return $"{CachePrefix}all-{applicationId}";
        }
    }
}
