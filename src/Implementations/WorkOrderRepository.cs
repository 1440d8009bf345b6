/*
 * Reads and writes WorkOrder rows through the EF Core context, with every query scoped to one
 * application id. Reads filter by application and optionally by an id list or a production. Writes
 * cover a single upsert that merges fields, a bulk update, a bulk create that chains new orders,
 * and deletes by ids or by production. Each write commits with SaveChangesAsync. SaveAsync,
 * UpdateMany and both deletes then remove the per-application cache entry named by BuildCacheKey.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using GALREVAN.SProduction.DB;

namespace GALREVAN.SProduction.Business.Implementations;

public class WorkOrderRepository : IWorkOrderRepository
{
    /// <summary>
    /// Prefix of the cache key; BuildCacheKey appends "all-" and the application id to it.
    /// </summary>
    private const string CachePrefix = "WorkOrder-";
    private readonly SProductionDbContext _dbContext;
    private readonly ICacheService _cacheService;
    private readonly ISequenceService _iSequenceService;
    public WorkOrderRepository(
       SProductionDbContext dataContext, ICacheService cacheService, ISequenceService sequenceService
    )
    {
        _dbContext = dataContext;
        _cacheService = cacheService;
        _iSequenceService = sequenceService;
    }


    /// <summary>
    /// Filters by application and optionally by ListId, then pages and sorts through
    /// GetPagedOrderAsync. The sort string is first normalized by QueryUtils.FormatSortInput. A
    /// missing page defaults to 1 and a missing page size to 20.
    /// </summary>
    public virtual async Task<Pagination<WorkOrder>> GetFilterAsync(Guid applicationId, WorkOrderQueryModel model)
    {
        var query = _dbContext.WorkOrders.Where(s => s.ApplicationId.Equals(applicationId));

        // A null ListId leaves the id filter off, while a non-null but empty ListId matches no
        // rows.
        if (model.ListId != null)
        {
            query = query.Where(s => model.ListId.Contains(s.Id));
        }


        var sortInput = QueryUtils.FormatSortInput(model.Sort);


        return await query
           .GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sortInput);
    }

    /// <summary>
    /// Returns every work order of the application without paging, narrowed to one production when
    /// ProductionId has a value.
    /// </summary>
    public virtual async Task<List<WorkOrder>> ListAllAsync(Guid applicationId, WorkOrderQueryModel model)
    {
        var query = _dbContext.WorkOrders.Where(s => s.ApplicationId.Equals(applicationId));

        if (model.ProductionId.HasValue)
            query = query.Where(s => s.ProductionId == model.ProductionId).AsNoTracking();

        return query.ToList();
    }

    /// <summary>
    /// Returns the order matching both application and id, or null. The entity is untracked, so
    /// edits to it are not saved unless it is attached again.
    /// </summary>
    public virtual async Task<WorkOrder> FindAsync(Guid applicationId, Guid id)
    {
        return _dbContext.WorkOrders
                .Where(s => s.ApplicationId == applicationId && s.Id == id)
                .AsNoTracking()
                 .FirstOrDefault();
    }

    /// <summary>
    /// Upsert: the id is looked up within the application. With no match, model is inserted as a
    /// new row; with a match, the set fields of model are merged into the stored row.
    /// </summary>
    public virtual async Task<WorkOrder> SaveAsync(Guid applicationId, WorkOrder model, Guid actorId)
    {
        // Read untracked; the merged copy is attached and marked modified by the Update call
        // further down.
        var workOrder = await _dbContext.WorkOrders.Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking().FirstOrDefaultAsync();

        // An id that is missing, or that exists only under another application, takes the insert
        // path. There the caller's id is replaced by a fresh Guid.
        if (workOrder == null)
        {
            model.Id = Guid.NewGuid();
            model.ApplicationId = applicationId;
            model.CreatedByUserId = actorId;
            // Creation and modification stamps use local time from DateTime.Now.
            model.CreatedOnDate = DateTime.Now;
            model.LastModifiedOnDate = DateTime.Now;

            await _dbContext.WorkOrders.AddAsync(model);
        }
        else
        {
            // Merge rule: strings are copied only when not null or whitespace, nullable values
            // only when they have a value, and Guid values only when not Guid.Empty. Because of
            // this, no field can be cleared to empty through this method.
            if (!String.IsNullOrWhiteSpace(model.Name))
            {
                workOrder.Name = model.Name;
            }
            if (model.WorkCenterId != Guid.Empty)
            {
                workOrder.WorkCenterId = model.WorkCenterId;
            }
            if (model.ProductionId != Guid.Empty)
            {
                workOrder.ProductionId = model.ProductionId;
            }
            if (model.ObjectId != Guid.Empty)
            {
                workOrder.ObjectId = model.ObjectId;
            }
            if (!String.IsNullOrWhiteSpace(model.ProductionAvailability))
            {
                workOrder.ProductionAvailability = model.ProductionAvailability;
            }
            if (model.QtyProduced.HasValue)
            {
                workOrder.QtyProduced = model.QtyProduced;
            }
            if (model.QtyProducing.HasValue)
            {
                workOrder.QtyProducing = model.QtyProducing;
            }
            if (!String.IsNullOrWhiteSpace(model.State))
            {
                workOrder.State = model.State;
            }
            if (model.DatePlannedStart.HasValue)
            {
                workOrder.DatePlannedStart = model.DatePlannedStart;
            }
            if (model.DatePlannedFinished.HasValue)
            {
                workOrder.DatePlannedFinished = model.DatePlannedFinished;
            }
            if (model.DateStart.HasValue)
            {
                workOrder.DateStart = model.DateStart;
            }
            if (model.DateFinished.HasValue)
            {
                workOrder.DateFinished = model.DateFinished;
            }
            if (model.DurationExpected.HasValue)
            {
                workOrder.DurationExpected = model.DurationExpected;
            }
            if (model.Duration.HasValue)
            {
                workOrder.Duration = model.Duration;
            }
            if (model.DurationUnit.HasValue)
            {
                workOrder.DurationUnit = model.DurationUnit;
            }
            if (model.DurationPercent.HasValue)
            {
                workOrder.DurationPercent = model.DurationPercent;
            }
            if (model.OperationId != Guid.Empty)
            {
                workOrder.OperationId = model.OperationId;
            }
            if (model.FinalLotId != Guid.Empty)
            {
                workOrder.FinalLotId = model.FinalLotId;
            }
            if (model.NextWorkOrderId != Guid.Empty)
            {
                workOrder.NextWorkOrderId = model.NextWorkOrderId;
            }
            if (model.ProductionDate.HasValue)
            {
                workOrder.ProductionDate = model.ProductionDate;
            }
            if (model.Capacity.HasValue)
            {
                workOrder.Capacity = model.Capacity;
            }
            if (model.MachineId.HasValue)
            {
                workOrder.MachineId = model.MachineId;
            }
            if (model.OperatorId != Guid.Empty)
            {
                workOrder.OperatorId = model.OperatorId;
            }
            if (model.SemiFinishedProductId != Guid.Empty)
            {
                workOrder.SemiFinishedProductId = model.SemiFinishedProductId;
            }
            if (model.SemiFinishedProductUnitId != Guid.Empty)
            {
                workOrder.SemiFinishedProductUnitId = model.SemiFinishedProductUnitId;
            }
            if (model.QtySemiFinishedProduct.HasValue)
            {
                workOrder.QtySemiFinishedProduct = model.QtySemiFinishedProduct;
            }
            if (!String.IsNullOrWhiteSpace(model.Description))
            {
                workOrder.Description = model.Description;
            }
            if (model.TotalQtyPlanned.HasValue)
            {
                workOrder.TotalQtyPlanned = model.TotalQtyPlanned;
            }
            if (model.ConvertToKgResult.HasValue)
            {
                workOrder.ConvertToKgResult = model.ConvertToKgResult;
            }

            // Metadata is replaced only when the list has items, so an empty list keeps the stored
            // metadata. A null list makes Any throw ArgumentNullException.
            if (model.MetadataContentObjs.Any())
                workOrder.MetadataContentObjs = model.MetadataContentObjs;

            workOrder.LastModifiedOnDate = DateTime.Now;
            workOrder.LastModifiedByUserId = actorId;
            workOrder.ApplicationId = applicationId;

            // Update marks every property of the merged entity as modified, so the whole row is
            // written back, not only the copied fields.
            _dbContext.WorkOrders.Update(workOrder);
        }

        await _dbContext.SaveChangesAsync();

        // Runs only after the save succeeds; if SaveChangesAsync throws, the cached entry is left
        // in place.
        InvalidCache(applicationId);

        // Returns model. On insert it carries the new Id and the audit fields. On update it is the
        // caller's object, so stored fields that were not sent are not reflected in it.
        return model;
    }

    /// <summary>
    /// Removes the orders whose id is in deleteIds and that belong to the application. Ids with no
    /// match are ignored, and the result is true whenever the save succeeds.
    /// </summary>
    public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
    {
        var itemRemoves = _dbContext.WorkOrders.Where(wc => deleteIds.Any(d => d == wc.Id) && wc.ApplicationId == applicationId);
        _dbContext.WorkOrders.RemoveRange(itemRemoves);
        await _dbContext.SaveChangesAsync();

        InvalidCache(applicationId);

        return true;
    }

    /// <summary>
    /// Overload that removes every work order of one production within the application.
    /// </summary>
    public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid productionId)
    {
        var itemRemoves = _dbContext.WorkOrders.Where(wc => wc.ProductionId == productionId && wc.ApplicationId == applicationId);
        _dbContext.WorkOrders.RemoveRange(itemRemoves);
        await _dbContext.SaveChangesAsync();

        InvalidCache(applicationId);

        return true;
    }

    /// <summary>
    /// Stamps the modification audit and the application id on each item. UpdateRange then writes
    /// every property as given, with no merge as in SaveAsync, so callers must pass complete
    /// entities.
    /// </summary>
    public virtual async Task<bool> UpdateMany(Guid applicationId, List<WorkOrder> model, Guid actorId)
    {
        foreach(var item in model)
        {
            item.LastModifiedOnDate = DateTime.Now;
            item.LastModifiedByUserId = actorId;
            item.ApplicationId = applicationId;
        }
       
        _dbContext.WorkOrders.UpdateRange(model);
        await _dbContext.SaveChangesAsync();

        InvalidCache(applicationId);

        return true;

    }

    /// <summary>
    /// Inserts all items with fresh ids and creation audit, linking each item after the first to
    /// the one before it. Example: for A, B, C in list order, B.NextWorkOrderId is A.Id and
    /// C.NextWorkOrderId is B.Id, while A keeps the NextWorkOrderId it came with.
    /// </summary>
    public virtual async Task<List<WorkOrder>> CreateMany(Guid applicationId, List<WorkOrder> model, Guid actorId)
    {
        // Guid.Empty stands for no previous item, so the first item gets no link.
        var nextId = Guid.Empty;
        
        foreach(var item in model)
        {
            item.Id = Guid.NewGuid();
            if (nextId != Guid.Empty)
            {
                item.NextWorkOrderId = nextId;
            }
                
            item.ApplicationId = applicationId;
            item.CreatedByUserId = actorId;
            item.CreatedOnDate = DateTime.Now;
            item.LastModifiedOnDate = DateTime.Now;
            // Carries this item's new id into the next iteration as its predecessor.
            nextId = item.Id;
        }
        
        _dbContext.WorkOrders.AddRange(model);
        await _dbContext.SaveChangesAsync();
        // Returns the same list instances, now holding their generated ids.
        return model;
    }
    /// <summary>
    /// Drops the cached entry for the application, using the key from BuildCacheKey.
    /// </summary>
    public void InvalidCache(Guid applicationId)
    {
        var cacheKey = BuildCacheKey(applicationId);
        _cacheService.Remove(cacheKey);
    }

    /// <summary>
    /// For an application id g, the key is "WorkOrder-all-" followed by g in the standard
    /// hyphenated form.
    /// </summary>
    private string BuildCacheKey(Guid applicationId)
    {
        return $"{CachePrefix}all-{applicationId}";
    }
}
