/*
 * Stores and queries Production rows in SProductionDbContext, always scoped to one application id
 * so one tenant never reads or writes another's rows. Reads come in three forms: a filtered,
 * sorted page, an unpaged filtered list, and a single lookup, and the last two return untracked
 * entities. Writes stamp the creation and modification fields, commit with SaveChangesAsync, and
 * then call InvalidCache to drop the per-application cache entry. UpdateProduction commits but
 * does not call InvalidCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LinqKit;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.SProduction.Business.Models;
using Microsoft.EntityFrameworkCore;
using GALREVAN.SProduction.DB;
using System.Data;
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class ProductionRepository : IProductionRepository
    {
        /// <summary>
        /// Prefix for cache keys. BuildCacheKey adds "all-" and the application id to it.
        /// </summary>
        private const string CachePrefix = "Production-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;
        public ProductionRepository(SProductionDbContext dataContext, ICacheService cacheService, ISequenceService sequenceService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }

        /// <summary>
        /// Builds one IQueryable by adding a Where for each filter field that is set, so null
        /// fields add no condition. Sorting and paging are applied only at the end.
        /// </summary>
        public virtual async Task<Pagination<Production>> GetFilterAsync(Guid applicationId, Models.ProductionQueryModel model)
        {
            var query = _dbContext.Productions.Where(s => s.ApplicationId.Equals(applicationId));

            if (model.State != null)
            {
                query = query.Where(s => s.State == model.State);
            }

            if (model.ListId != null)
            {
                query = query.Where(s => model.ListId.Contains(s.Id));
            }


            // Each search term adds an OR branch, so a row matches when any term occurs, ignoring
            // case, in any of the four text columns. For example, the terms ["abc", "xyz"] match a
            // row whose Name is "ABC-1". An empty list is skipped entirely, which keeps it from
            // filtering anything out.
            if (model.ListTextSearch != null && model.ListTextSearch.Any())
            {
                var predicate = PredicateBuilder.New<Production>();
                foreach (var ts in model.ListTextSearch)
                {
                    predicate = predicate
                        .Or(x => x.Name.ToLower().Contains(ts.ToLower()) ||
                         x.RoutingName.ToLower().Contains(ts.ToLower()) ||
                         x.ObjectName.ToLower().Contains(ts.ToLower()) ||
                         x.Origin.ToLower().Contains(ts.ToLower()));

                }
                query = query.Where(predicate);
            }

            if (model.ObjectId != null)
            {
                query = query.Where(s => s.ObjectId == model.ObjectId);
            }

            // Both date bounds are inclusive and each can be used on its own, giving an open-ended
            // range.
            if (model.StartDateFrom != null)
            {
                query = query.Where(s => s.DateStart >= model.StartDateFrom);
            }

            if (model.StartDateTo != null)
            {
                query = query.Where(s => s.DateStart <= model.StartDateTo);
            }


            var order = QueryUtils.FormatSortInput(model.Sort);

            // With no page number or page size, the call returns page 1 with 20 rows.
            return await query.GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, order);
        }

        /// <summary>
        /// Returns every matching row without paging or sorting, loaded untracked. Unlike
        /// GetFilterAsync, it filters by ProductionMasterId and LocationSrcId but ignores text
        /// search, ObjectId and dates.
        /// </summary>
        public virtual async Task<IEnumerable<Production>> ListAllAsync(Guid applicationId, Models.ProductionQueryModel model)
        {
            var query = _dbContext.Productions.Where(s => s.ApplicationId.Equals(applicationId)).AsNoTracking();

            if (model.State != null)
            {
                query = query.Where(s => s.State == model.State);
            }

            if (model.ListId != null)
            {
                query = query.Where(s => model.ListId.Contains(s.Id));
            }

            if (model.ProductionMasterId.HasValue)
            {
                query = query.Where(s => s.ProductionMasterId == model.ProductionMasterId);
            }
            if (model.LocationSrcId.HasValue)
            {
                query = query.Where(s => s.LocationSrcId == model.LocationSrcId);
            }
            return await query.ToArrayAsync();
        }

        /// <summary>
        /// Returns null when no row has this id under this application. The entity is untracked, so
        /// any change to it needs an explicit Update.
        /// </summary>
        public virtual async Task<Production> FindAsync(Guid applicationId, Guid id)
        {
            return await _dbContext.Productions
            .Where(s => s.ApplicationId == applicationId && s.Id == id).AsNoTracking().FirstOrDefaultAsync();
        }

        public virtual async Task<Production> SaveAsync(Guid applicationId, Production model, Guid actorId)
        {
            // The lookup requires the application id as well, so an Id that belongs to another
            // application is treated as new. In that case the caller's Id is replaced with a fresh
            // Guid.
            var existModel = _dbContext.Productions.Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking().FirstOrDefault();
            if (existModel == null)
            {
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                await _dbContext.Productions.AddAsync(model);

            }
            else
            {

                // The update writes a mapped copy of the incoming model. The stored row is not
                // merged, so every field but the creation fields comes from the caller. The
                // returned model does not carry the LastModified values set here.
                model.CreatedByUserId = existModel.CreatedByUserId;
                model.CreatedOnDate = existModel.CreatedOnDate;
                existModel = model.AutoMap<Production, Production>();
                existModel.LastModifiedOnDate = DateTime.Now;
                existModel.LastModifiedByUserId = actorId;
                existModel.ApplicationId = applicationId;
                _dbContext.Productions.Update(existModel);

            }
            // Invalidation runs only after the commit succeeds. If SaveChangesAsync throws, the
            // cache entry is left in place.
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return model;
        }

        public virtual async Task<Production> DeleteAsync(Guid applicationId, Guid id)
        {

            // This is a tracked query, so the entity can be passed straight to Remove. An unknown
            // id, or one from another application, throws "ProductionNotFound".
            var production = await _dbContext.Productions.Where(wc => wc.Id == id && wc.ApplicationId == applicationId).FirstOrDefaultAsync();
            if (production == null) throw new ArgumentException("ProductionNotFound");
            _dbContext.Productions.Remove(production);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return production;
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // Ids that do not exist or belong to another application are skipped without error.
            // The method returns true even when nothing matched, including for an empty array.
            var query = _dbContext.Productions.Where(wc => deleteIds.Any(d => d == wc.Id) && wc.ApplicationId == applicationId);
            _dbContext.Productions.RemoveRange(query);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }

        public virtual async Task<List<Production>> SaveManyAsync(Guid applicationId, List<Production> productions, Guid actorId)
        {
            // Every item is handled as an insert. Any incoming Id is overwritten with a new Guid,
            // and all items are committed in one SaveChangesAsync call.
            foreach (var model in productions)
            {
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
            }
            _dbContext.Productions.AddRange(productions);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return productions;
        }

        public virtual async Task<List<Production>> FindByLocationAnProductionMaster(Guid applicationId, Guid locationSrcId, Guid productionMasterId)
        {
            // Runs as a synchronous ToList inside the async method and returns untracked rows
            // matching all three ids.
            return _dbContext.Productions.Where(x => x.ApplicationId == applicationId && x.LocationSrcId == locationSrcId && x.ProductionMasterId == productionMasterId).AsNoTracking().ToList();
        }

        public async Task<Production> UpdateProduction(Guid applicationId, Production model)
        {
            // Only MetadataContent is copied from the input, and only when it is non-empty.
            // Because FindAsync returns an untracked entity, Update attaches it and writes all of
            // its columns back unchanged.
            var productionUpdate = await FindAsync(applicationId, model.Id);
            if (productionUpdate == null) throw new ArgumentException("Production not found");

            if (!String.IsNullOrEmpty(model.MetadataContent))
            {
                productionUpdate.MetadataContent = model.MetadataContent;
            }
            _dbContext.Productions.Update(productionUpdate);
            await _dbContext.SaveChangesAsync();
            return productionUpdate;
        }

        /// <summary>
        /// Public so that other code can clear the per-application cache entry. It removes the key
        /// "Production-all-" followed by the application id.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            string cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            return $"{CachePrefix}all-{applicationId}";
        }
    }
}
