/*
 * Stores and reads production routings and their ordered work-center rows through the EF Core
 * context, always scoped to one application id. Filtered listing returns a page of routings with
 * each routing's work-center rows attached, and lookup by id does the same with the rows sorted by
 * sequence. Saving inserts or replaces a routing, removes all of its stored work-center rows and
 * re-adds the submitted ones numbered from 1. Deletion skips routings still referenced by a BOM
 * template or a production record. The full list for an application is cached, and saves and
 * deletes drop that cache entry after committing.
 */
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using LinqKit;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class RoutingRepository : IRoutingRepository
    {
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;

        /// <summary>
        /// Prefix for the keys built in BuildCacheKey, which yields one key per application, such
        /// as Routing-all-&lt;applicationId&gt;.
        /// </summary>
        private const string CachePrefix = "Routing-";

        public RoutingRepository(SProductionDbContext dataContext, ICacheService cacheService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
        }

        public virtual async Task<Pagination<RoutingModel>> GetFilterAsync(Guid applicationId, RoutingQueryModel model)
        {
            // Every query starts scoped to the caller's application, so the optional filters below
            // can only narrow results within it.
            IQueryable<Routing> query = _dbContext.Routings.Where(s => s.ApplicationId.Equals(applicationId));

            // Each filter is applied only when its field is non-null; a null field places no
            // restriction.
            if (model.IsActive != null)
            {
                query = query.Where(s => s.IsActive == model.IsActive);
            }                

            if (model.Type != null)
            {
                query = query.Where(s => s.Type == model.Type);
            }                

            if (model.ListId != null)
            {
                // Restricts results to the listed routing ids; an empty but non-null list matches
                // no rows.
                query = query.Where(s => model.ListId.Contains(s.Id));
            }

            if (model.Type != null)
            {
                query = query.Where(s => s.Type == model.Type);
            }                

            if (model.ListTextSearch != null && model.ListTextSearch.Any())
            {
                // Search terms are combined with OR: a routing matches when its code, name or
                // location name contains any one term, compared in lower case. With terms "ab" and
                // "cd", a routing named "XCD-1" matches through the second term.
                var predicate = PredicateBuilder.New<Routing>();
                foreach (var textSearch in model.ListTextSearch)
                {
                    predicate = predicate.Or(x => 
                        x.Code.ToLower().Contains(textSearch.ToLower()) ||
                        x.Name.ToLower().Contains(textSearch.ToLower()) || 
                        x.LocationName.ToLower().Contains(textSearch.ToLower()));
                }
                query = query.Where(predicate);
            }

            // A missing page number or page size falls back to page 1 and 20 rows, and the query
            // is paged and sorted before any work-center rows are loaded.
            string sortInput = QueryUtils.FormatSortInput(model.Sort);
            var gridData = await query.GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sortInput);

            var result = new Pagination<RoutingModel>()
            {
                CurrentPage = gridData.CurrentPage,
                PageSize = gridData.PageSize,
                TotalPages = gridData.TotalPages,
                TotalRecords = gridData.TotalRecords,
                NumberOfRecords = gridData.NumberOfRecords
            };

            List<RoutingModel> lst = new List<RoutingModel>();
            foreach (var r in gridData.Content)
            {
                // One extra query per routing on the page loads its work-center rows; unlike
                // FindAsync, these rows are not sorted by sequence.
                var routingWorkcenters = _dbContext.RoutingWorkcenters.Where(s => s.RoutingId == r.Id).ToList();
                var routingModel = AutoMapperUtils.AutoMap<Routing, RoutingModel>(r);
                routingModel.RoutingDetails = routingWorkcenters;
                lst.Add(routingModel);
            }

            result.Content = lst;

            return result;
        }

        public virtual async Task<IEnumerable<Routing>> ListAllAsync(Guid applicationId)
        {
            // Returns the cached list when the key is present; otherwise the factory loads all
            // routings of the application for the cache service to keep under that key. SaveAsync
            // and DeleteManyAsync remove the key after committing.
            string cacheKey = this.BuildCacheKey(applicationId);
            return await _cacheService.GetOrCreate(cacheKey, async () =>
            {
                return await _dbContext.Routings.Where(s => s.ApplicationId.Equals(applicationId)).ToListAsync();
            });
        }

        public virtual async Task<RoutingModel> FindAsync(Guid applicationId, Guid id)
        {
            try
            {
                // Both the application id and the routing id must match, so a routing that belongs
                // to another application is reported as not found through an ArgumentException.
                var routing = _dbContext.Routings.Where(s => s.ApplicationId == applicationId && s.Id == id).FirstOrDefault();

                if (routing == null)
                {
                    throw new ArgumentException("RoutingNotFound");
                }

                // Rows come back in Sequence order, matching the numbering from 1 that SaveAsync
                // assigns.
                var routingWorkcenters = _dbContext.RoutingWorkcenters.Where(s => s.RoutingId == id).OrderBy(s => s.Sequence).ToList();
                var result = AutoMapperUtils.AutoMap<Routing, RoutingModel>(routing);
                result.RoutingDetails = routingWorkcenters;
                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public virtual async Task<Routing> SaveAsync(Guid applicationId, RoutingModel model, Guid actorId)
        {
            // Read without tracking so that the mapped copy passed to Update below is the only
            // tracked instance with this key. A row with this id in another application counts as
            // absent, which leads to an insert under a new id.
            var existingEntity = _dbContext.Routings.AsNoTracking().Where(s => s.Id == model.Id && s.ApplicationId == applicationId).FirstOrDefault();
            var routing = AutoMapperUtils.AutoMap<RoutingModel, Routing>(model);

            if (existingEntity == null)
            {
                // A new routing always gets a fresh id, whatever id the model carried.
                routing.Id = Guid.NewGuid();
                routing.ApplicationId = applicationId;
                routing.CreatedByUserId = actorId;
                routing.CreatedOnDate = DateTime.Now;
                routing.LastModifiedOnDate = DateTime.Now;
                await _dbContext.Routings.AddAsync(routing);
            }
            else
            {
                // The creator and creation date are copied over from the stored row, because the
                // mapped copy takes every other value from the model.
                var stored = existingEntity;
                existingEntity = AutoMapperUtils.AutoMap<RoutingModel, Routing>(model);
                existingEntity.CreatedByUserId = stored.CreatedByUserId;
                existingEntity.CreatedOnDate = stored.CreatedOnDate;
                existingEntity.LastModifiedOnDate = DateTime.Now;
                existingEntity.LastModifiedByUserId = actorId;
                existingEntity.ApplicationId = applicationId;
                _dbContext.Routings.Update(existingEntity);
            }

            // The work-center rows are rebuilt from scratch: the stored rows are removed and the
            // model's list is re-added, so any row left out of the model is deleted.
            var existingRoutingWorkCenters = _dbContext.RoutingWorkcenters.Where(s => s.RoutingId == routing.Id);
            _dbContext.RoutingWorkcenters.RemoveRange(existingRoutingWorkCenters);
            int seq = 1;
            foreach (var detailItem in model.RoutingDetails)
            {
                // A row keeps its id when one was given; a blank id is replaced with a new one.
                if (detailItem.Id == Guid.Empty)
                {
                    detailItem.Id = Guid.NewGuid();
                }

                detailItem.RoutingId = routing.Id;
                detailItem.CompanyId = routing.CompanyId;
                // Sequence follows list order starting at 1, and only the final row is marked
                // last. With three rows, the sequences are 1, 2 and 3, and IsLast is true only for
                // 3.
                detailItem.Sequence = seq;
                detailItem.CreatedByUserId = actorId;
                detailItem.CreatedOnDate = DateTime.Now;
                detailItem.LastModifiedOnDate = DateTime.Now;
                detailItem.LastModifiedByUserId = actorId;
                detailItem.IsLast = detailItem.Sequence == model.RoutingDetails.Count;
                seq += 1;
            }
            await _dbContext.RoutingWorkcenters.AddRangeAsync(model.RoutingDetails);

            // All inserts, updates and removals commit in this single call; the cache entry is
            // dropped afterwards so the next ListAllAsync reloads from the database.
            await _dbContext.SaveChangesAsync();
            this.InvalidCache(applicationId);

            return routing;
        }

        public virtual async Task<List<Routing>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            List<Routing> listRoutingCanDelete = new List<Routing>();
            // Routings are loaded once per application and matched in memory for each requested
            // id. An id that is not found aborts the whole call with an ArgumentException before
            // anything is removed.
            var listRouting = await _dbContext.Routings.Where(x => x.ApplicationId == applicationId).ToListAsync();
            foreach (var id in deleteIds)
            {
                var routing = listRouting.Find(x => x.Id == id);
                if (routing == null)
                {
                    throw new ArgumentException("routing.exist.inRoutingWorkCenter");
                }
                // A routing is kept when a BOM template of the application points at it, or when
                // any production's metadata text contains its id string. Kept ids are simply left
                // out of the returned list.
                var bomTemp = _dbContext.BomTemps.Where(s => s.ApplicationId == applicationId && s.RoutingId == id).FirstOrDefault();
                var production = _dbContext.Productions.Where(x => x.MetadataContent.Contains(id.ToString())).FirstOrDefault();
                if (bomTemp == null && production == null)
                {
                    listRoutingCanDelete.Add(routing);
                }
            }
            if (listRoutingCanDelete.Count > 0)
            {
                // Each deletable routing is removed together with its work-center rows, so the
                // returned list holds only the routings actually deleted.
                foreach (var routing in listRoutingCanDelete)
                {
                    var routingDetail = _dbContext.RoutingWorkcenters.Where(s => s.RoutingId == routing.Id);
                    _dbContext.Routings.Remove(routing);
                    _dbContext.RoutingWorkcenters.RemoveRange(routingDetail);
                }
            }

            await _dbContext.SaveChangesAsync();
            this.InvalidCache(applicationId);

            return listRoutingCanDelete;
        }

        public bool CheckExistCode(Guid applicationId, string code)
        {
            // True when any routing in the application already uses exactly this code.
            return _dbContext.Routings.Where(s => s.Code == code && s.ApplicationId == applicationId).FirstOrDefault() == null ? false : true;
        }

        public bool CheckExistCode(Guid applicationId, string code, Guid id)
        {
            // Same check, but the routing with the given id is ignored, so an edited routing does
            // not clash with its own code.
            return _dbContext.Routings.Where(s => s.Code == code && s.Id != id && s.ApplicationId == applicationId).FirstOrDefault() == null ? false : true;
        }

        /// <summary>
        /// SaveAsync and DeleteManyAsync call this after committing, so the cached full list for
        /// the application is rebuilt on the next read.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            string cacheKey = this.BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            return $"{CachePrefix}all-{applicationId}";
        }

    }
}
