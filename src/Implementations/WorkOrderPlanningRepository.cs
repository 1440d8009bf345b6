/*
 * Stores and reads work order planning rows through the EF Core context, always scoped to one
 * application id except in the work-order lookups. Reads either page and sort straight from the
 * database, fetch single rows untracked, or serve a per-application list from the cache service.
 * Every write method commits with SaveChangesAsync and only then calls InvalidCache, so the next
 * ListAllAsync reloads from the database. Save decides between insert and update by looking up the
 * incoming id within the same application. GetWorkOrderPlaning pages work orders instead and
 * attaches each one's planning rows.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using Microsoft.EntityFrameworkCore;
using GALREVAN.BaseService.Business.Sequence;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class WorkOrderPlanningRepository : IWorkOrderPlanningRepository
    {
        /// <summary>
        /// Combined with BuildCacheKey, an application id of 1f2e…c9 gives the key
        /// "WorkOrderPlanning-all-1f2e…c9".
        /// </summary>
        private readonly static string CachePrefix = "WorkOrderPlanning-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;
        public WorkOrderPlanningRepository(SProductionDbContext dataContext, ICacheService cacheService, ISequenceService sequenceService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }
        public virtual async Task<Pagination<WorkOrderPlanning>> GetFilterAsync(Guid applicationId, WorkOrderPlanningQueryModel model)
        {
            var query = _dbContext.WorkOrderPlannings.Where(s => s.ApplicationId.Equals(applicationId));
            // A null ListId skips the id filter, while an empty list matches no rows.
            if (model.ListId != null)
            {
                query = query.Where(s => model.ListId.Contains(s.Id));
            }
            var sortQuery = QueryUtils.FormatSortInput(model.Sort);
            // Missing paging values fall back to page 1 with 20 rows.
            return await query.GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sortQuery);
        }
        public virtual async Task<IEnumerable<WorkOrderPlanning>> ListAllAsync(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            // The factory runs only when the key is absent; each write method below removes this
            // key after committing.
            return await this._cacheService.GetOrCreate(cacheKey, async () => {
                return await _dbContext.WorkOrderPlannings.Where(s => s.ApplicationId.Equals(applicationId)).ToListAsync();
            });
        }
        public virtual async Task<WorkOrderPlanning?> FindAsync(Guid applicationId, Guid id)
        {
            // AsNoTracking returns a detached entity, so changes to it are stored only by passing
            // it back through SaveAsync.
            return _dbContext.WorkOrderPlannings.Where(s => s.ApplicationId == applicationId && s.Id == id).AsNoTracking().FirstOrDefault();
        }
        public virtual async Task<WorkOrderPlanning> SaveAsync(Guid applicationId, WorkOrderPlanning model, Guid actorId)
        {
            // The lookup is untracked so that Update below can attach the mapped copy without
            // clashing with an already-tracked instance of the same key; an id that exists only
            // under another application counts as not found.
            var dbModel = _dbContext.WorkOrderPlannings.Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking().FirstOrDefault();
            if (dbModel == null)
            {
                // Any id sent by the caller is replaced, so inserts always get a fresh Guid.
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                // Timestamps use local server time from DateTime.Now.
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                await _dbContext.WorkOrderPlannings.AddAsync(model);
            }
            else
            {
                // Updates copy every mapped field from the incoming model, so fields the caller
                // leaves unset overwrite stored values; creation date and creator are kept.
                model.CreatedByUserId = dbModel.CreatedByUserId;
                model.CreatedOnDate = dbModel.CreatedOnDate;
                // The mapped copy, not the caller's instance, is what gets attached and stamped
                // with the modification fields.
                dbModel = AutoMapperUtils.AutoMap<WorkOrderPlanning, WorkOrderPlanning>(model);
                dbModel.LastModifiedOnDate = DateTime.Now;
                dbModel.LastModifiedByUserId = actorId;
                dbModel.ApplicationId = applicationId;
                _dbContext.WorkOrderPlannings.Update(dbModel);
            }
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            // The caller's instance is returned; on the update path the modification stamps were
            // set on the mapped copy.
            return model;
        }
        public virtual async Task<IEnumerable<WorkOrderPlanning>> SaveManyAsync(Guid applicationId, List<WorkOrderPlanning> models, Guid actorId)
        {
            // Each model is looked up and classified as insert or update separately, using the
            // same rules as SaveAsync.
            foreach(var model in models)
            {
                var dbModel = _dbContext.WorkOrderPlannings.Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking().FirstOrDefault();
                if (dbModel == null)
                {
                    model.Id = Guid.NewGuid();
                    model.ApplicationId = applicationId;
                    model.CreatedByUserId = actorId;
                    model.CreatedOnDate = DateTime.Now;
                    model.LastModifiedOnDate = DateTime.Now;
                    await _dbContext.WorkOrderPlannings.AddAsync(model);
                }
                else
                {
                    model.CreatedByUserId = dbModel.CreatedByUserId;
                    model.CreatedOnDate = dbModel.CreatedOnDate;
                    dbModel = AutoMapperUtils.AutoMap<WorkOrderPlanning, WorkOrderPlanning>(model);
                    dbModel.LastModifiedOnDate = DateTime.Now;
                    dbModel.LastModifiedByUserId = actorId;
                    dbModel.ApplicationId = applicationId;
                    _dbContext.WorkOrderPlannings.Update(dbModel);
                }
            }
            // All inserts and updates are committed together in a single SaveChangesAsync call; an
            // empty list still commits nothing and clears the cache.
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return models;
        }

        /// <summary>
        /// Pages work orders, not planning rows, then attaches each order's plans.
        /// </summary>
        public virtual async Task<Pagination<ProductionWorkOrderPlanningModel>> GetWorkOrderPlaning(Guid applicationId, WorkOrderPlanningQueryModel model)
        {
            var query = _dbContext.WorkOrders.Where(s => s.ApplicationId == applicationId);
            if (model.ProductionId != null)
            {
                query = query.Where(s => s.ProductionId == model.ProductionId);
            }
            // Pages are taken without an explicit sort order.
            var workOrders = await query.GetPagedAsync(model.CurrentPage ?? 1, model.PageSize ?? 20);
            var result = new Pagination<ProductionWorkOrderPlanningModel>
            {
                CurrentPage = workOrders.CurrentPage,
                PageSize = workOrders.PageSize,
                TotalPages = workOrders.TotalPages,
                TotalRecords = workOrders.TotalRecords,
                NumberOfRecords = workOrders.NumberOfRecords
            };
            var output = new List<ProductionWorkOrderPlanningModel>();
            foreach(var workOrder in workOrders.Content)
            {
                // Plans are matched only by work order id, one query per work order on the page.
                var plans = _dbContext.WorkOrderPlannings.Where(s => s.WorkOrderId == workOrder.Id).ToList();
                var item = AutoMapperUtils.AutoMap<WorkOrder, ProductionWorkOrderPlanningModel>(workOrder);
                item.PlanningDetails = plans;
                output.Add(item);
            }
            result.Content = output;
            return result;
        }
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid workOrderId)
        {
            // Removes every plan of the work order within the application; true is returned even
            // when nothing matched.
            var records = _dbContext.WorkOrderPlannings.Where(wc => wc.WorkOrderId == workOrderId && wc.ApplicationId == applicationId);
            _dbContext.WorkOrderPlannings.RemoveRange(records);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            // An empty id array matches no rows.
            var records = _dbContext.WorkOrderPlannings.Where(wc => deleteIds.Any(d => d == wc.Id) && wc.ApplicationId == applicationId);
            _dbContext.WorkOrderPlannings.RemoveRange(records);
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }
        /// <summary>
        /// Public so other code can drop the cached list after changing rows outside these methods.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = this.BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }
        private string BuildCacheKey(Guid applicationId)
        {
            return $"{CachePrefix}all-{applicationId}";
        }
        public virtual async Task<List<WorkOrderPlanning>> GetByWorkOrderId(Guid Id)
        {
            // Filters on work order id alone, with no application check, and returns untracked
            // rows.
            return _dbContext.WorkOrderPlannings.Where(x => x.WorkOrderId == Id).AsNoTracking().ToList();
        }
    }
}
