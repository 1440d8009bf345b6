/*
 * Stores and reads yearly finance plans, each a Finance header row with FinanceDetail lines, all
 * scoped by application id through the EF Core context. Reads filter headers by exact time, year
 * or version, then load each header's details with a separate query and attach them to the mapped
 * FinanceModel. Writes replace a header's detail lines wholesale and then drop the per-application
 * cache key. CreateTreeFinance derives details from productions, bill-of-materials lines, work
 * orders and PIM prices chosen by GetProductPriceHistory. GetDetailFinanceLaborProtection regroups
 * stored details into a two-level cost summary.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.PIM.Business;
using GALREVAN.PIM.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Services;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using GALREVAN.SWarehouse.Business.Stock.StockLocation;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class FinanceRepository : IFinanceRepository
    {
        /// <summary>
        /// Combined by BuildCacheKey into keys such as "Finance-all-" followed by the application
        /// id.
        /// </summary>
        private const string CachePrefix = "Finance-";
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly IProductProductService _productProductService;
        private readonly IProductProductRepository _productProductRepository;
        private readonly IStockLocationRepository _locationRepository;

        public FinanceRepository(SProductionDbContext dataContext, ICacheService cacheService, IProductProductService productProductService, IStockLocationRepository locationRepository
       )
        {
            this._dbContext = dataContext;
            _cacheService = cacheService;
            _productProductService = productProductService;
            _locationRepository = locationRepository;
        }

        /// <summary>
        /// Pages matching headers (page 1 and size 20 when not given) with the sort string
        /// normalised by QueryUtils.FormatSortInput, then maps each header and attaches all its
        /// details.
        /// </summary>
        public virtual async Task<Pagination<FinanceModel>> GetFilterAsync(Guid applicationId, FinanceQueryModel model)
        {
            var query = _dbContext.Finances.Where(s => s.ApplicationId.Equals(applicationId));

            // When both TimeOfFinance and Year are given, both filters apply, so a header must
            // match the exact time and the year.
            if (model.TimeOfFinance != null)
            {
                query = query.Where(s => s.TimeOfFinance == model.TimeOfFinance);
            }

            if (model.Year != null)
            {
                query = query.Where(s => s.TimeOfFinance.Year == model.Year);
            }

            var sort = QueryUtils.FormatSortInput(model.Sort);

            var finances =
                await query.GetPagedOrderAsync(model.CurrentPage ?? 1, pageSize: model.PageSize ?? 20, sort);

            // Only the page number and size are copied from the paged result; Content is filled
            // below.
            var response = new Pagination<FinanceModel>()
            {
                CurrentPage = finances.CurrentPage,
                PageSize = finances.PageSize,
            };

            var data = new List<FinanceModel>();
            foreach (var item in finances.Content)
            {
                // One synchronous detail query runs per header, so a full page of 20 headers costs
                // 20 extra round trips.
                var details = _dbContext.FinanceDetails.Where(s => s.FinanceId == item.Id).ToList();
                var add = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(item);
                add.FinanceDetails = details;
                data.Add(add);
            }

            response.Content = data;
            return response;
        }

        /// <summary>
        /// Same filters as GetFilterAsync but without paging or sorting, so every matching header
        /// and all its details are loaded.
        /// </summary>
        public virtual async Task<IEnumerable<FinanceModel>> GetAllAsync(Guid applicationId, FinanceQueryModel model)
        {
            var query = _dbContext.Finances.Where(s => s.ApplicationId.Equals(applicationId));

            if (model.TimeOfFinance != null)
            {
                query = query.Where(s => s.TimeOfFinance == model.TimeOfFinance);
            }

            if (model.Year != null)
            {
                query = query.Where(s => s.TimeOfFinance.Year == model.Year);
            }

            var finances = query.ToArray();

            var response = new List<FinanceModel>();
            foreach (var item in finances)
            {
                var details = _dbContext.FinanceDetails.Where(s => s.FinanceId == item.Id).ToList();
                var add = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(item);
                add.FinanceDetails = details;
                response.Add(add);
            }

            return response;
        }

        /// <summary>
        /// Returns one header of the application with all its details unfiltered; an id from
        /// another application is treated as missing and raises ArgumentException.
        /// </summary>
        public virtual async Task<FinanceModel> FindAsync(Guid applicationId, Guid id)
        {
            var data = _dbContext.Finances.Where(s => s.ApplicationId == applicationId && s.Id == id).FirstOrDefault();
            if (data == null)
            {
                throw new ArgumentException("FinanceNotFound");
            }

            var details = _dbContext.FinanceDetails.Where(s => s.FinanceId == id).ToList();

            var res = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(data);
            res.FinanceDetails = details;
            return res;
        }

        /// <summary>
        /// Finds the header whose TimeOfFinance falls in model.Year and whose Version equals
        /// model.Version, then narrows its details by the optional location, attribute and
        /// object-group filters.
        /// </summary>
        public virtual async Task<FinanceModel> FindAsyncWithVersion(Guid applicationId, FinanceQueryModel model)
        {
            var data = _dbContext.Finances.AsNoTracking().Where(s =>
                s.ApplicationId == applicationId && model.Year == s.TimeOfFinance.Year &&
                s.Version == model.Version).FirstOrDefault();
            if (data == null)
            {
                throw new ArgumentException("FinanceNotFound");
            }

            // Kept as IQueryable so the optional filters below compose into one SQL query that
            // runs at ToList.
            var details = _dbContext.FinanceDetails.Where(s => s.FinanceId == data.Id);
            if (model.LocationId != null)
            {
                details = details.Where(s => s.LocationId == model.LocationId);
            }

            if (model.AttributeId != null)
            {
                details = details.Where(s => s.AttributeId == model.AttributeId);
            }

            if (model.ObjectGroup != null)
            {
                // Replaces the caller's ObjectGroup list with a lowercased copy; with both sides
                // lowercased the group match is case-insensitive.
                model.ObjectGroup = model.ObjectGroup.Select(item => item.ToLower()).ToList();
                details = details.Where(s => model.ObjectGroup.Contains(s.ObjectGroup.ToLower()));
            }

            var detail = details.ToList();
            var res = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(data);
            res.FinanceDetails = detail;
            return res;
        }

        /// <summary>
        /// Like FindAsyncWithVersion, but takes the highest Version in the year instead of an exact
        /// one: with versions 1, 2 and 3 stored, version 3 is returned.
        /// </summary>
        public virtual async Task<FinanceModel> FindLatestVersiondAsync(Guid applicationId, FinanceQueryModel model)
        {
            var data = _dbContext.Finances.AsNoTracking().Where(s =>
                    s.ApplicationId == applicationId && model.Year == s.TimeOfFinance.Year)
                .OrderByDescending(s => s.Version).FirstOrDefault();
            if (data == null)
            {
                throw new ArgumentException("FinanceNotFound");
            }

            var details = _dbContext.FinanceDetails.Where(s => s.FinanceId == data.Id);
            if (model.LocationId != null)
            {
                details = details.Where(s => s.LocationId == model.LocationId);
            }

            if (model.AttributeId != null)
            {
                details = details.Where(s => s.AttributeId == model.AttributeId);
            }

            if (model.ObjectGroup != null)
            {
                model.ObjectGroup = model.ObjectGroup.Select(item => item.ToLower()).ToList();
                details = details.Where(s => model.ObjectGroup.Contains(s.ObjectGroup.ToLower()));
            }

            var detail = details.ToList();
            var res = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(data);
            res.FinanceDetails = detail;
            return res;
        }

        /// <summary>
        /// The row is read untracked, so Update attaches it and marks every column modified; the
        /// whole row is written back with the new State and audit fields.
        /// </summary>
        public virtual async Task<Finance> UpdateStateFinance(Guid applicationId, Guid id, string state, Guid actorId)
        {
            var data = _dbContext.Finances.AsNoTracking()
                .Where(s => s.ApplicationId == applicationId && s.Id == id).FirstOrDefault();
            if (data == null)
            {
                throw new ArgumentException("FinanceNotFound");
            }

            data.State = state;
            data.LastModifiedByUserId = actorId;
            data.LastModifiedOnDate = DateTime.Now;
            _dbContext.Finances.Update(data);
            await _dbContext.SaveChangesAsync();
            return data;
        }

        /// <summary>
        /// Upserts a header by model.Id within the application, then replaces all its detail lines
        /// with those in the model, committing everything in one SaveChangesAsync.
        /// </summary>
        public virtual async Task<Finance> SaveAsync(Guid applicationId, FinanceModel model, Guid actorId)
        {
            var existingEntity = _dbContext.Finances.AsNoTracking()
                .Where(s => s.Id == model.Id && s.ApplicationId == applicationId).FirstOrDefault();
            var entity = AutoMapperUtils.AutoMap<FinanceModel, Finance>(model);

            if (existingEntity == null)
            {
                // A new header always gets a fresh Guid, whatever model.Id held, and the details
                // below are linked to this new id.
                entity.Id = Guid.NewGuid();
                entity.ApplicationId = applicationId;
                entity.CreatedByUserId = actorId;
                entity.CreatedOnDate = DateTime.Now;
                entity.LastModifiedOnDate = DateTime.Now;
                await _dbContext.Finances.AddAsync(entity);
            }
            else
            {
                // Creation audit values are copied from the stored row into the model so the fresh
                // mapping keeps them; the stored row is then replaced by that mapping and attached
                // with Update.
                model.CreatedByUserId = existingEntity.CreatedByUserId;
                model.CreatedOnDate = existingEntity.CreatedOnDate;
                existingEntity = AutoMapperUtils.AutoMap<FinanceModel, Finance>(model);
                existingEntity.LastModifiedOnDate = DateTime.Now;
                existingEntity.LastModifiedByUserId = actorId;
                existingEntity.ApplicationId = applicationId;
                _dbContext.Finances.Update(existingEntity);
            }

            // For a new header entity.Id is the fresh Guid, so this matches no rows; otherwise it
            // is the id the mapping copied from the model and the stored lines are removed.
            var query = _dbContext.FinanceDetails.Where(s => s.FinanceId == entity.Id);
            _dbContext.FinanceDetails.RemoveRange(query);

            // Every incoming line gets a new id and is bound to entity.Id, so lines are recreated
            // rather than matched; a null FinanceDetails list makes this loop throw before
            // anything is saved.
            foreach (var financeDetail in model.FinanceDetails)
            {
                financeDetail.Id = Guid.NewGuid();
                financeDetail.FinanceId = entity.Id;
                financeDetail.ApplicationId = applicationId;
                financeDetail.CreatedByUserId = actorId;
                financeDetail.CreatedOnDate = DateTime.Now;
                financeDetail.LastModifiedOnDate = DateTime.Now;
                financeDetail.LastModifiedByUserId = actorId;
            }

            await _dbContext.FinanceDetails.AddRangeAsync(model.FinanceDetails);
            await _dbContext.SaveChangesAsync();

            // Runs only after a successful save, so a failed save leaves the cache entry in place.
            InvalidCache(applicationId);
            return entity;
        }

        /// <summary>
        /// Removals for all ids are only staged in the loop and committed by a single
        /// SaveChangesAsync, so an exception on any id leaves nothing deleted.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            foreach (var id in deleteIds)
            {
                var finance = await _dbContext.Finances.FirstOrDefaultAsync(x =>
                    x.ApplicationId == applicationId && x.Id == id);
                var query = _dbContext.FinanceDetails.Where(s => s.FinanceId == finance.Id);
                if (finance == null)
                {
                    throw new ArgumentException("FinanceNotFound");
                }

                _dbContext.Finances.Remove(finance);
                _dbContext.FinanceDetails.RemoveRange(query);
            }

            await _dbContext.SaveChangesAsync();

            InvalidCache(applicationId);

            return true;
        }

        /// <summary>
        /// Returns the Version of every header of the application in the given year, ascending;
        /// duplicates are kept and no match gives an empty list.
        /// </summary>
        public async Task<List<int>> GetListTreeFinanceVersion(Guid applicationId, int year)
        {
            List<int> listVersion = new List<int>();
            var list = _dbContext.Finances.Where(x => x.ApplicationId == applicationId &&
                                                      x.TimeOfFinance.Year == year).OrderBy(x => x.Version)
                .ToList();
            if (list.Count > 0)
            {
                list.ForEach(item => { listVersion.Add(item.Version); });
            }

            return listVersion;
        }

        /// <summary>
        /// Builds a finance plan of the given version: one detail per line of the bill of materials of
        /// each production of the production master at the quantity's location, priced from PIM.
        /// </summary>
        public async Task<FinanceModel> CreateTreeFinance(Guid applicationId, DateTime time, Guid actorId, List<QuantityByRef> model, Guid productionMasterId, int version)
        {
            // The header exists only in memory until its TotalCost is known from the details
            // below.
            var finance = new Finance
            {
                Id = Guid.NewGuid(),
                ApplicationId = applicationId,
                TimeOfFinance = time,
                Version = version,
                CreatedByUserId = actorId,
                CreatedOnDate = DateTime.Now,
                LastModifiedByUserId = actorId,
                LastModifiedOnDate = DateTime.Now
            };

            // Loaded once and reused for every quantity entry.
            var productions = _dbContext.Productions.AsNoTracking()
                .Where(x => x.ApplicationId == applicationId && x.ProductionMasterId == productionMasterId).ToList();
            var rowsByProduction = new Dictionary<Guid, List<WorkCenterBomLineModel>>();
            foreach (var production in productions)
            {
                // Inner joins map each BOM template line to its routing operation and that
                // operation's work center; a line without a matching operation or work center
                // produces no row.
                rowsByProduction[production.Id] = (from line in _dbContext.BomTempLines.Where(x => x.BomTempId == production.BomTempId)
                    join step in _dbContext.RoutingWorkcenters on line.OperationId equals step.Id
                    join workCenter in _dbContext.WorkCenters on step.WorkCenterId equals workCenter.Id
                    select new WorkCenterBomLineModel
                    {
                        WorkCenterId = workCenter.Id,
                        WorkCenterName = workCenter.Name,
                        ObjectId = line.ObjectId,
                        ObjectName = line.ObjectName,
                        ObjectType = line.ObjectType,
                        ObjectGroup = line.ObjectGroup,
                        BomQty = line.Quantity,
                        BomTempId = line.BomTempId
                    }).ToList();
            }

            // Distinct object ids over all productions, so PIM price histories are fetched in one
            // call.
            var objectIds = rowsByProduction.Values.SelectMany(x => x).Select(x => x.ObjectId).Distinct().ToList();
            var priceHistories = await _productProductService.GetListProductPriceHistory(objectIds);

            var details = new List<FinanceDetail>();
            // Each quantity entry is matched to productions whose source location equals its
            // ReferenceId, and every BOM row of those productions becomes one detail; two entries
            // at one location with a five-row production give ten details.
            foreach (var quantity in model)
            {
                foreach (var production in productions.Where(x => x.LocationSrcId == quantity.ReferenceId))
                {
                    // Work orders are queried again for each quantity entry that reaches the same
                    // production.
                    var workOrders = _dbContext.WorkOrders.AsNoTracking().Where(x => x.ProductionId == production.Id).ToList();
                    foreach (var row in rowsByProduction[production.Id])
                    {
                        // The first work order on the row's work center supplies planned quantity
                        // and capacity; with none, both stay null.
                        var workOrder = workOrders.FirstOrDefault(x => x.WorkCenterId == row.WorkCenterId);
                        var detail = new FinanceDetail
                        {
                            Id = Guid.NewGuid(),
                            FinanceId = finance.Id,
                            ApplicationId = applicationId,
                            LocationId = quantity.ReferenceId,
                            AttributeId = quantity.ProductAttributeId,
                            ObjectGroup = row.ObjectGroup,
                            ObjectType = row.ObjectType,
                            ObjectId = row.ObjectId,
                            ObjectName = row.ObjectName,
                            BomQty = row.BomQty,
                            ObjectAttributeValueQty = quantity.Quantity,
                            WorkOrderPlanningQty = workOrder?.TotalQtyPlanned,
                            Capacity = workOrder?.Capacity,
                            UnitPrice = GetProductPriceHistory(priceHistories, row.ObjectId)?.Price,
                            CreatedByUserId = actorId,
                            CreatedOnDate = DateTime.Now,
                            LastModifiedByUserId = actorId,
                            LastModifiedOnDate = DateTime.Now
                        };
                        // Product of price, planned quantity, BOM quantity, member quantity and
                        // capacity: price 10, planned 100, BOM 2, quantity 3, capacity 1 gives
                        // 6000; a null among the nullable factors, such as a missing work order,
                        // makes TotalCost null.
                        detail.TotalCost = Convert.ToDecimal(detail.UnitPrice) * detail.WorkOrderPlanningQty * detail.BomQty * detail.ObjectAttributeValueQty * detail.Capacity;
                        details.Add(detail);
                    }
                }
            }

            // Null line totals count as 0 in the header total.
            finance.TotalCost = details.Sum(x => x.TotalCost ?? 0);
            // Header and lines are inserted together by the one SaveChangesAsync below.
            await _dbContext.Finances.AddAsync(finance);
            await _dbContext.FinanceDetails.AddRangeAsync(details);
            await _dbContext.SaveChangesAsync();

            InvalidCache(applicationId);

            // Built from the in-memory objects just saved, not re-read from the database.
            var res = AutoMapperUtils.AutoMap<GALREVAN.SProduction.Entities.Finance, FinanceModel>(finance);
            res.FinanceDetails = details;
            return res;
        }

        /// <summary>
        /// Picks the product's price entry whose FromDate and ToDate metadata range contains the
        /// current time, inclusive; entries without both fields are skipped, and with none left the
        /// result is null.
        /// </summary>
        public GALREVAN.PIM.Entities.ProductPriceHistory GetProductPriceHistory(IEnumerable<ProductPriceHistory> data,
            Guid productId)
        {
            return data.Where(x => x.ProductId == productId).OrderByDescending(x => x.Datetime).ToList().Where(x =>
                {
                    if (x.MetadataContentObjs != null && x.MetadataContentObjs.Any())
                    {
                        var fromDate =
                            x.MetadataContentObjs.Where(z => z.FieldName == "FromDate").FirstOrDefault();
                        if (fromDate != null)
                        {
                            var toDate =
                                x.MetadataContentObjs.Where(z => z.FieldName == "ToDate").FirstOrDefault();
                            if (toDate != null)
                            {
                                // Both bounds are read with DateTime.Parse in the current culture,
                                // so a value it cannot parse throws FormatException.
                                if (DateTime.Compare(DateTime.Now,
                                        DateTime.Parse(x.MetadataContentObjs.Where(z => z.FieldName == "FromDate")
                                            .FirstOrDefault().FieldValues)) >= 0
                                    &&
                                    DateTime.Compare(DateTime.Now,
                                        DateTime.Parse(x.MetadataContentObjs.Where(z => z.FieldName == "ToDate")
                                            .FirstOrDefault().FieldValues)) <= 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    // Among the entries still in range, the one with the smallest DateTime.Now
                    // minus Datetime wins: entries recorded 10 days ago and 3 days ago yield the
                    // 3-day one.
                    return false;
                }).OrderBy(y => DateTime.Now - y.Datetime)
                .FirstOrDefault();
        }


        /// <summary>
        /// Removes only the single per-application key from BuildCacheKey.
        /// </summary>
        public void InvalidCache(Guid applicationId)
        {
            var cacheKeyPaging = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKeyPaging);
        }

        private string BuildCacheKey(Guid applicationId) => $"{CachePrefix}all-{applicationId}";


        /// <summary>
        /// Sets the workflow state and status of the header found by model.DocumentId inside an
        /// explicit transaction; any exception rolls back and is rethrown.
        /// </summary>
        public async Task<Finance> UpdateWorkflowAsync(WorkflowFinaceUpdateModel model, RequestUser actor)
        {
            using (var transaction = _dbContext.Database.BeginTransaction())
            {
                try
                {
                    // Find looks up by primary key only, with no application filter, so the cache
                    // key is taken from the record's own ApplicationId afterwards.
                    var existRecord = _dbContext.Finances.Find(model.DocumentId);
                    if (existRecord == null)
                    {
                        throw new ArgumentException("Không có bản ghi năm");
                    }

                    existRecord.LastModifiedByUserId = actor.UserId;
                    existRecord.LastModifiedOnDate = DateTime.Now;
                    existRecord.WorkflowState = model.WorkflowState;
                    existRecord.WorkflowStatus = model.WorkflowStatus;
                    _dbContext.Finances.Update(existRecord);
                    await _dbContext.SaveChangesAsync();
                    transaction.Commit();

                    // Runs after Commit, so a rolled-back update never clears the cache.
                    InvalidCache(existRecord.ApplicationId);

                    return existRecord;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies only MetadataContentObjs from the model, and only when non-null; every other
        /// field of the passed Finance is ignored.
        /// </summary>
        public async Task<Finance> UpdateFinance(Guid applicationId, Finance model)
        {
            var financeUpdate =
                _dbContext.Finances.Where(x => x.ApplicationId == applicationId && x.Id == model.Id).FirstOrDefault();
            if (financeUpdate == null)
            {
                throw new ArgumentException("Finace not found");
            }

            if (model.MetadataContentObjs != null)
            {
                financeUpdate.MetadataContentObjs = model.MetadataContentObjs;
            }
            _dbContext.Finances.Update(financeUpdate);
            await _dbContext.SaveChangesAsync();
            return financeUpdate;
        }
        
        /// <summary>
        /// Summarises the details of one finance at location Id that carry no attribute, grouped by
        /// ObjectType and then by object with its BOM and member quantities.
        /// </summary>
        public async Task<List<FinanceLaborProtecionDetailModel>> GetDetailFinanceLaborProtection(Guid applicationId,Guid Id, Guid financeId)
        {
            var response = new List<FinanceLaborProtecionDetailModel>();
            // AttributeId null selects lines that CreateTreeFinance built from quantity entries
            // without a product attribute.
            var query = await _dbContext.FinanceDetails.AsNoTracking().Where(x=>x.ApplicationId == applicationId && x.FinanceId == financeId && x.AttributeId == null && x.LocationId == Id).ToListAsync();
            if (query.Count > 0)
            {
                // Each group's Total is the sum of the stored line TotalCost values, not a
                // recomputation.
                var groupByObjectType = query.GroupBy(x => x.ObjectType);
                if (groupByObjectType.Any())
                {
                    foreach (var item in groupByObjectType)
                    {
                        // Children join lines sharing object id, BOM quantity and member quantity;
                        // name, capacity and price come from the first line and planned quantities
                        // are summed: planned 40 and 60, BOM 2, quantity 3, capacity 1, price 5
                        // give allocation 100, line quantity 600 and money 3000.
                        var newItem = new FinanceLaborProtecionDetailModel()
                        {
                            ObjectType = item.Key,
                            Total = item.Sum(x=>x.TotalCost),
                            Children = item.GroupBy(x => new { ObjectId = x.ObjectId,BomQty = x.BomQty,ObjectAttributeValueQty = x.ObjectAttributeValueQty }).Select(x =>
                            {
                                return new FinanceLaborProtectionChildrenModel()
                                {
                                    Name = x.FirstOrDefault().ObjectName,
                                    TotalAllocation = x.Sum(s=>s.WorkOrderPlanningQty),
                                    Amount = x.FirstOrDefault().BomQty,
                                    QuantityMember = x.FirstOrDefault().ObjectAttributeValueQty,
                                    Capacity = x.FirstOrDefault().Capacity,
                                    TotalQuantityLine = x.Sum(s=>s.WorkOrderPlanningQty) *  x.FirstOrDefault().BomQty*  x.FirstOrDefault().ObjectAttributeValueQty *  x.FirstOrDefault().Capacity,
                                    UnitPrice = x.FirstOrDefault().UnitPrice,
                                    TotalMoney = Convert.ToDecimal(x.FirstOrDefault().UnitPrice) *  x.Sum(s=>s.WorkOrderPlanningQty) *  x.FirstOrDefault().BomQty*  x.FirstOrDefault().ObjectAttributeValueQty *  x.FirstOrDefault().Capacity
                                };
                            }).OrderBy(x=>x.Name).ToList()
                        };
                        response.Add(newItem);
                    }
                }

                // Object-type groups are ordered by ObjectType and children within each by Name;
                // no matching lines give an empty list.
                response = response.OrderBy(x => x.ObjectType).ToList();
                
            }
            return response;
        }
    }
}
