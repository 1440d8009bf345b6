/*
 * Stores and reads bill-of-materials templates and their ordered lines for one application at a
 * time, through the Entity Framework context. Every query is scoped by application id. The full
 * list per application is cached under one key, and SaveAsync and DeleteManyAsync drop that key
 * after saving so the next ListAllAsync reloads it. Both FindAsync overloads load a template, then
 * its lines sorted by Order, and give each line the work center of its routing operation. Saving
 * replaces all lines of a template, and deletion skips templates that a production refers to.
 */
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Business;
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class BomTempRepository : IBomTempRepository
    {
        /// <summary>
        /// Prefix of the cache key, so BuildCacheKey yields "BomTemp-all-" followed by the
        /// application guid.
        /// </summary>
        private const string CachePrefix = "BomTemp-";

        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        private readonly ISequenceService _iSequenceService;
        public BomTempRepository(
             SProductionDbContext dataContext,
             ICacheService cacheService,
             ISequenceService sequenceService
        )
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
            _iSequenceService = sequenceService;
        }

        /// <summary>
        /// Each optional filter narrows the query with AND, and a null filter is skipped. Page
        /// defaults to 1 and page size to 20 when they are not given.
        /// </summary>
        public virtual async Task<Pagination<BomTemp>> GetFilterAsync(Guid applicationId, BomTempQueryModel model)
        {
            var query = _dbContext.BomTemps.Where(s => s.ApplicationId.Equals(applicationId));
            if (model.IsActive != null) query = query.Where(s => s.IsActive == model.IsActive);
            if(model.ObjectType != null) query = query.Where(s => s.ObjectType == model.ObjectType);

            // A non-null but empty ListId yields no rows, since Contains is false for every id.
            if (model.ListId != null) query = query.Where(s => model.ListId.Contains(s.Id));

            if (model.ListTextSearch != null && model.ListTextSearch.Any())
            {
                // Terms are joined with OR, so a row matches when any term appears, ignoring case,
                // in Code, UnitName or RoutingName; the Any check keeps an empty predicate from
                // ever being applied.
                var predicate = PredicateBuilder.New<BomTemp>();
                foreach (var ts in model.ListTextSearch)
                {
                    predicate = predicate.Or(x => x.Code.ToLower().Contains(ts.ToLower()) || x.UnitName.ToLower().Contains(ts.ToLower()) || x.RoutingName.ToLower().Contains(ts.ToLower()));
                }
                query = query.Where(predicate);
            }

            var sort = QueryUtils.FormatSortInput(model.Sort);

            return await query
                .GetPagedAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sort);
        }

        public virtual async Task<IEnumerable<BomTemp>> ListAllAsync(Guid applicationId)
        {
            string cacheKey = BuildCacheKey(applicationId);

            // On a cache miss this loads every template of the application, active or not, and the
            // result stays cached until SaveAsync, DeleteManyAsync or InvalidCache removes the
            // key.
            return await _cacheService.GetOrCreate(cacheKey, async () =>
            {

                var query = _dbContext.BomTemps.Where(s => s.ApplicationId.Equals(applicationId));

                return await query.ToListAsync();
            });
        }

        /// <summary>
        /// An id that exists only under another application is treated as not found and throws
        /// ArgumentException with the message BomTempNotFound.
        /// </summary>
        public virtual async Task<BomTempModel> FindAsync(Guid applicationId, Guid id)
        {

            var data = _dbContext.BomTemps
                .Where(s => s.ApplicationId == applicationId)
                .Where(s => s.Id == id)
                .FirstOrDefault();

            if (data == null)
            {
                throw new ArgumentException("BomTempNotFound");
            }

            // Lines are matched by template id and sorted by Order ascending, so the model keeps
            // their sequence.
            var listDetail = _dbContext.BomTempLines
                .Where(s => s.BomTempId == id)
                .OrderBy(s => s.Order)
                .ToList();

            var model = AutoMapperUtils.AutoMap<BomTemp, BomTempModel>(data);
            var details = new List<BomTempLineModel>();
            foreach (var detail in listDetail)
            {
                var item = AutoMapperUtils.AutoMap<BomTempLine, BomTempLineModel>(detail);
                // Each line costs one extra query. When OperationId matches no operation,
                // WorkCenterId keeps whatever the mapping gave it.
                var operation = _dbContext.RoutingWorkcenters
                      .Where(s => s.Id == detail.OperationId)
                      .FirstOrDefault();

                if (operation != null)
                {
                    item.WorkCenterId = operation.WorkCenterId;
                }

                details.Add(item);
            }

            model.BomTempDetails = details;

            return model;
        }

        /// <summary>
        /// Picks one template for the object whose metadata text contains the given string, judged
        /// by the ActivateDate field in its metadata, with the date filtering done in memory. If
        /// some candidates have an ActivateDate in the requested year and before now, the latest of
        /// those wins. Otherwise the latest past ActivateDate of any year wins.
        /// </summary>
        public virtual async Task<BomTempModel> FindAsync(Guid applicationId, Guid objectId, string metadata, int year)
        {
            // Taken once, so the year and past-date filters all compare against the same instant.
            DateTime currentDate = DateTime.Now;
            var data = _dbContext.BomTemps
                .Where(s => s.ApplicationId == applicationId)
                .Where(s => s.ObjectId == objectId)
                .Where(s => s.MetadataContent.ToLower().Contains(metadata.ToLower()))
                .ToList();
            // Find returns null when no field is named ActivateDate, and TryParse returns false
            // for that null, so such templates fall out here.
            data = data.Where(s => DateTime.TryParse(s.MetadataContentObjs.Find(b => b.FieldName == "ActivateDate")?.FieldValues, out _)).ToList();

            // Keeps only templates whose "ActivateDate" metadata field falls in the requested year
            // and is already in the past. A template whose metadata lacks that field, or holds an
            // unparsable date, was dropped above.
            var dataInYear =
                data
                .Where(s => DateTime.Parse(s.MetadataContentObjs.Find(b => b.FieldName == "ActivateDate").FieldValues).Year == year)
                .Where(s => DateTime.Parse(s.MetadataContentObjs.Find(b => b.FieldName == "ActivateDate").FieldValues).CompareTo(currentDate) < 0);

            var bomTemp = new BomTemp();
            if (dataInYear != null && dataInYear.Count() != 0)
            {
                // Ordering by now minus the date puts the smallest gap first, which is the most
                // recent past activation.
                bomTemp = dataInYear.Where(s => DateTime.Parse(s.MetadataContentObjs.Find(b => b.FieldName == "ActivateDate").FieldValues).CompareTo(currentDate) < 0)
                                .OrderBy(s => DateTime.Now - DateTime.Parse(s.MetadataContentObjs.Find(a => a.FieldName == "ActivateDate").FieldValues))
                                .FirstOrDefault();
            }
            else
            {
                // Fallback when nothing matches the year. If every date lies in the future, this
                // leaves bomTemp null.
                bomTemp = data.Where(s => DateTime.Parse(s.MetadataContentObjs.Find(b => b.FieldName == "ActivateDate").FieldValues).CompareTo(currentDate) < 0)
                              .OrderBy(s => DateTime.Now - DateTime.Parse(s.MetadataContentObjs.Find(a => a.FieldName == "ActivateDate").FieldValues))
                              .FirstOrDefault();
            }

            // Null here means no candidate had an ActivateDate before now.
            if (bomTemp == null) {
                throw new ArgumentException("BomTempNotFound");
            }

            var listDetail = _dbContext.BomTempLines
                  .Where(s => s.BomTempId == bomTemp.Id)
                  .OrderBy(s => s.Order)
                  .ToList();

            var model = AutoMapperUtils.AutoMap<BomTemp, BomTempModel>(bomTemp);
            var details = new List<BomTempLineModel>();
            foreach (var detail in listDetail)
            {
                var item = AutoMapperUtils.AutoMap<BomTempLine, BomTempLineModel>(detail);
                var operation = _dbContext.RoutingWorkcenters
                      .Where(s => s.Id == detail.OperationId)
                      .FirstOrDefault();

                if (operation != null)
                {
                    item.WorkCenterId = operation.WorkCenterId;
                }

                details.Add(item);
            }

            model.BomTempDetails = details;

            return model;
        }

        /// <summary>
        /// Inserts when model.Id matches no row of the application and overwrites otherwise. In
        /// both cases the lines are replaced by model.BomTempDetails, and all changes commit in one
        /// SaveChangesAsync.
        /// </summary>
        public virtual async Task<BomTemp> SaveAsync(Guid applicationId, BomTempModel model, Guid actorId)
        {
            // AsNoTracking keeps this row out of the change tracker, so Update below can attach a
            // new instance with the same key.
            BomTemp data = _dbContext.BomTemps
                    .AsNoTracking()
                    .Where(s => s.Id == model.Id && s.ApplicationId == applicationId)
                    .FirstOrDefault();

            var bomTemp = AutoMapperUtils.AutoMap<BomTempModel, BomTemp>(model);
            if (data == null)
            {
                // A new row always gets a fresh Guid, so a client-supplied Id that matched nothing
                // is not kept.
                bomTemp.Id = Guid.NewGuid();
                bomTemp.ApplicationId = applicationId;
                bomTemp.CreatedByUserId = actorId;
                bomTemp.CreatedOnDate = DateTime.Now;
                bomTemp.LastModifiedOnDate = DateTime.Now;
                await _dbContext.BomTemps.AddAsync(bomTemp);
            }
            else
            {
                // The record is mapped again from the model instead of being copied from the row
                // that was read. Only the creator fields are kept from the stored row.
                var stored = data;
                data = AutoMapperUtils.AutoMap<BomTempModel, BomTemp>(model);
                data.CreatedByUserId = stored.CreatedByUserId;
                data.CreatedOnDate = stored.CreatedOnDate;
                data.LastModifiedOnDate = DateTime.Now;
                data.LastModifiedByUserId = actorId;
                data.ApplicationId = applicationId;
                _dbContext.BomTemps.Update(data);
            }

            //Delete BomLine
            var queryDetail = _dbContext.BomTempLines.Where(s => s.BomTempId == bomTemp.Id);
            // Removes the stored lines by template id; a new template has none. With the adds
            // below, the template ends up with exactly the model's lines.
            _dbContext.BomTempLines.RemoveRange(queryDetail);

            // Every incoming line gets a new Id and copies the routing from the header. A null
            // BomTempDetails throws here.
            foreach (var bomTempDetail in model.BomTempDetails)
            {
                bomTempDetail.Id = Guid.NewGuid();
                bomTempDetail.BomTempId = bomTemp.Id;
                bomTempDetail.ApplicationId = applicationId;
                bomTempDetail.RoutingId = bomTemp.RoutingId;
                bomTempDetail.RoutingName = bomTemp.RoutingName;
                bomTempDetail.CreatedByUserId = actorId;
                bomTempDetail.CreatedOnDate = DateTime.Now;
                bomTempDetail.LastModifiedOnDate = DateTime.Now;
                bomTempDetail.LastModifiedByUserId = actorId;

            }
            await _dbContext.BomTempLines.AddRangeAsync(model.BomTempDetails);

            await _dbContext.SaveChangesAsync();

            // Reached only if the save succeeded, so a failed save leaves the cache unchanged.
            InvalidCache(applicationId);

            return bomTemp;
        }

        /// <summary>
        /// Deletes the templates among deleteIds that belong to the application and no production
        /// refers to. Referenced and unknown ids are skipped without error, and only the deleted
        /// templates are returned.
        /// </summary>
        public virtual async Task<List<BomTemp>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            List<BomTemp> listRecordAvailableDelete = new List<BomTemp>();
            foreach (var bomTemp in await _dbContext.BomTemps.Where(s => s.ApplicationId == applicationId && deleteIds.Any(x => x == s.Id)).ToListAsync())
            {
                // One query per template to look for a referencing production.
                var production = _dbContext.Productions.Where(s => s.BomTempId == bomTemp.Id).FirstOrDefault();
                if (production == null)
                {
                    listRecordAvailableDelete.Add(bomTemp);
                }
            }

            foreach (var item in listRecordAvailableDelete)
            {
                var detail = _dbContext.BomTempLines.Where(s => s.BomTempId == item.Id);
                // A header and its lines are removed together and committed in the single
                // SaveChangesAsync below.
                _dbContext.BomTemps.Remove(item);
                _dbContext.BomTempLines.RemoveRange(detail);
            }
            await _dbContext.SaveChangesAsync();

            InvalidCache(applicationId);

            return listRecordAvailableDelete;
        }
        public void InvalidCache(Guid applicationId)
        {
            var cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }

        private string BuildCacheKey(Guid applicationId)
        {
            // All templates of an application share this one key, so removing it clears the whole
            // cached list.
            return $"{CachePrefix}all-{applicationId}";
        }

        /// <summary>
        /// Returns the input ids that no template line and no labor-protection detail of the
        /// application uses as ObjectId. Two queries run per id, and a duplicated free id is
        /// returned once per occurrence.
        /// </summary>
        public async Task<List<Guid>> GetListProductProductAvailableDelete(Guid applicationId, List<Guid> productProductIds)
        {
            List<Guid> listProductProductsAvailableDelete = new List<Guid>();

            foreach (var productProductId in productProductIds)
            {
                List<BomTempLine> bomtempline = await _dbContext.BomTempLines.Where(x => x.ApplicationId == applicationId && x.ObjectId == productProductId).ToListAsync();
                List<BomLaborProtectionDetail> bomLaborProtectionDetails = await _dbContext.BomLaborProtectionDetail.Where(x => x.ApplicationId == applicationId && x.ObjectId == productProductId).ToListAsync();

                if (bomtempline.Count == 0 && bomLaborProtectionDetails.Count == 0)
                {
                    listProductProductsAvailableDelete.Add(productProductId);
                }
            }
            return listProductProductsAvailableDelete;
        }
    }
}
