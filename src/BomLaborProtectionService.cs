/*
 * Stores and reads labor-protection bills of materials, each a header row with its detail lines,
 * scoped by application id through one injected database context. SaveAsync either inserts a new
 * header with a generated sequential code or merges the request into the stored header, and in
 * both cases it replaces the detail lines with the ones sent. Readers return a header with its
 * lines, found either by id or as the latest effective header for an employee type. Deletion skips
 * headers that allocation details still reference. Code generation reads every existing code in
 * the application to find the next number.
 */
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace GALREVAN.SProduction.Business
{
    public class BomLaborProtectionService : IBomLaborProtectionService
    {
        /// <summary>
        /// Every method reads and writes through this context. SaveAsync and DeleteManyAsync queue
        /// several changes on its tracker and then commit them with SaveChangesAsync.
        /// </summary>
        private readonly SProductionDbContext _dataContext;
        public BomLaborProtectionService(SProductionDbContext dataContext)
        {
            _dataContext = dataContext;
        }

        /// <summary>
        /// Builds a query of the application's headers, narrows it by the active flag and a name
        /// search, then pages it. When the request leaves page size or page null, they default to
        /// 20 and 1, and those defaults are written back into the request object.
        /// </summary>
        public async Task<Pagination<BomlaborProtectionViewModel>> GetFilterAsync(Guid applicationId, BomlaborProtectionRequestModel queryModel)
        {
            queryModel.PageSize ??= 20;
            queryModel.CurrentPage ??= 1;
            queryModel.Sort = Helper.FormatSortInput(queryModel.Sort);

            IQueryable<BomLaborProtection> query = _dataContext.BomLaborProtection.Where(x => x.ApplicationId == applicationId);

            if (queryModel.IsActive.HasValue)
            {
                query = query.Where(x => x.IsActive == queryModel.IsActive);
            }

            // Filter by ListTextSearch
            if (queryModel.ListTextSearch != null && queryModel.ListTextSearch.Any())
            {
                // search by multiple criteria
                var predicate = PredicateBuilder.New<BomLaborProtection>();
                foreach (var textSearch in queryModel.ListTextSearch)
                {
                    // Each search term adds an OR branch, so a header matches when its lowercased
                    // name contains any one term; with the terms 'mask' and 'glove', the name
                    // 'Dust Mask' matches.
                    predicate = predicate.Or(p => p.Name.ToLower().Contains(textSearch.ToLower()));
                }
                query = query.Where(predicate);
            }

            string sortField = string.Empty;
            // With no sort given, the newest-created headers come first and an empty sort field
            // goes to the paging call. Otherwise the normalized sort string is passed as the sort
            // field and no default order is applied.
            if (string.IsNullOrWhiteSpace(queryModel.Sort))
            {
                query = query.OrderByDescending(x => x.CreatedOnDate);
            }
            else
            {
                sortField = queryModel.Sort;
            }

            // result
            var result = await query.GetPagedOrderAsync((int)queryModel.CurrentPage, (int)queryModel.PageSize, sortField);
            return AutoMapperUtils.AutoMap<BomLaborProtection, BomlaborProtectionViewModel>(result);
        }

        /// <summary>
        /// Inserts or updates a header and replaces its detail lines. The header lookup is limited
        /// to the application, so an id that belongs to another application takes the insert path.
        /// </summary>
        public async Task<BomlaborProtectionViewModel> SaveAsync(Guid applicationId, BomLaborProtection model, List<BomLaborProtectionDetail> details, Guid actorId)
        {
            //add new 
            BomLaborProtection bomLaborProtection = await _dataContext.BomLaborProtection.FirstOrDefaultAsync(x => x.Id == model.Id && x.ApplicationId == applicationId);
            if (bomLaborProtection == null)
            {
                // A new header never keeps the id the caller sent. It gets creation and
                // modification stamps from the actor and the current local time.
                model.Id = default;
                model.ApplicationId = applicationId;
                model.CreatedOnDate = DateTime.Now;
                model.CreatedByUserId = actorId;
                model.LastModifiedOnDate = DateTime.Now;
                model.LastModifiedByUserId = actorId;

                //generate code         
                string code = GenerateCode(applicationId);
                //end generate code

                model.Code = code;
                await _dataContext.BomLaborProtection.AddAsync(model);
            }
            else
            {
                //not update code
                string savedCode = bomLaborProtection.Code;
                // The ignore-null mapper copies only the request's non-null values onto the
                // tracked row, so any field the caller leaves null keeps its stored value. Code is
                // restored afterwards so that an issued code never changes.
                bomLaborProtection = AutoMapperUtils.GetIgnoreNullMapper<BomLaborProtection, BomLaborProtection>().Map(model, bomLaborProtection);
                bomLaborProtection.Code = savedCode;

                //update infomation administrator
                bomLaborProtection.LastModifiedOnDate = DateTime.Now;
                bomLaborProtection.LastModifiedByUserId = actorId;
                bomLaborProtection.ApplicationId = applicationId;

                _dataContext.BomLaborProtection.Update(bomLaborProtection);

                // Every stored detail line of this header is deleted, whichever lines the request
                // sends, so the request's list becomes the whole new set.
                var listDetailDel = _dataContext.BomLaborProtectionDetail.Where(w => w.BomLaborProtectionId == model.Id);
                _dataContext.BomLaborProtectionDetail.RemoveRange(listDetailDel);
                // The old lines are removed before the sent ones are added, so lines that keep
                // their ids can go back in.
                await _dataContext.SaveChangesAsync();
            }

            // Each line is linked to model.Id, which is read after the header has been added or
            // updated, and each line gets the application and actor stamps. Only lines with an
            // empty id get a new id; the others keep theirs and are re-added after the earlier
            // delete.
            if (details != null && details.Count > 0)
            {
                details = details.Select(x =>
                {
                    if (x.Id == Guid.Empty)
                    { //add new    
                        x.Id = Guid.NewGuid();
                        x.BomLaborProtectionId = model.Id;
                        x.ApplicationId = applicationId;
                        x.CreatedByUserId = actorId;
                        x.CreatedOnDate = DateTime.Now;
                        x.LastModifiedByUserId = actorId;
                        x.LastModifiedOnDate = DateTime.Now;

                        return x;
                    }
                    else
                    {
                        //update
                        x.BomLaborProtectionId = model.Id;
                        x.ApplicationId = applicationId;
                        x.CreatedByUserId = actorId;
                        x.CreatedOnDate = DateTime.Now;
                        x.LastModifiedByUserId = actorId;
                        x.LastModifiedOnDate = DateTime.Now;

                        return x;
                    }
                }).ToList();
                // Add list BomLaborProtectionDetail

                await _dataContext.BomLaborProtectionDetail.AddRangeAsync(details);
            }

            // This commit writes the new header, or the rest of an update, together with the
            // lines. A null or empty list leaves an updated header with no lines.
            await _dataContext.SaveChangesAsync();

            // The result maps the incoming model, not the merged row, so on update any field left
            // null in the request is also null in the returned view.
            return AutoMapperUtils.AutoMap<BomLaborProtection, BomlaborProtectionViewModel>(model);
        }

        /// <summary>
        /// Looks up a header by primary key with no application filter. Header is null when the id
        /// is unknown, and Details is assigned only when at least one line exists.
        /// </summary>
        public async Task<BomlaborProtectionResponseModel> FindAsync(Guid Id)
        {
            var header = await _dataContext.BomLaborProtection.FindAsync(Id);
            var result = new BomlaborProtectionResponseModel();
            result.Header = header;
            var details = _dataContext.BomLaborProtectionDetail.Where(w => w.BomLaborProtectionId == Id).ToList();

            if (details != null && details.Count > 0)
            {
                result.Details = details;
            }

            return result;
        }

        /// <summary>
        /// Deletes headers that exist and that no allocation detail references. Ids that are
        /// unknown or still referenced are skipped without error, and the returned list holds only
        /// what was removed.
        /// </summary>
        public virtual async Task<List<BomLaborProtection>> DeleteManyAsync(Guid[] deleteIds)
        {
            List<BomLaborProtection> listRecordAvailableDelete = new List<BomLaborProtection>();

            foreach (var id in deleteIds)
            {
                BomlaborProtectionResponseModel responseModel = await this.FindAsync(id);
                if (responseModel.Header != null)
                {
                    var list = _dataContext.LaborProtectionAllocationDetail
                        .Where(x => x.BomLaborProtectionId == id).ToList();

                    if (list == null || list.Count == 0)
                    {
                        // A mapped copy of the found header is queued for removal.
                        BomLaborProtection bomLaborProtection = AutoMapperUtils.GetIgnoreNullMapper<BomlaborProtectionResponseModel, BomLaborProtection>().Map<BomLaborProtection, BomLaborProtection>(responseModel.Header);
                        listRecordAvailableDelete.Add(bomLaborProtection);
                    }
                }
            }

            // Each header's detail lines are removed along with it, and all removals share the
            // single commit below.
            foreach (var entity in listRecordAvailableDelete)
            {
                var listDetailDel = _dataContext.BomLaborProtectionDetail.Where(w => w.BomLaborProtectionId == entity.Id);
                _dataContext.BomLaborProtectionDetail.RemoveRange(listDetailDel);
                _dataContext.BomLaborProtection.Remove(entity);
            }

            await _dataContext.SaveChangesAsync();

            return listRecordAvailableDelete;
        }

        /// <summary>
        /// Picks the effective header for an employee type from the headers whose FromDate is
        /// before now: the latest one starting in the requested year, or, when that year has none,
        /// the latest one from any year. For a request for last year, with headers starting in
        /// spring and autumn of last year and one in January of this year, the autumn header wins;
        /// a request for next year falls back to the January header. Returns null when no header
        /// has the type or all of them start in the future.
        /// </summary>
        public async Task<BomlaborProtectionResponseModel> FindWithParamsAsync(BomlaborProtectionRequestModel model, Guid applicationId)
        {
            DateTime currentDate = DateTime.Now;
            var listBomLaborProtection = _dataContext.BomLaborProtection.Where(x => x.ApplicationId == applicationId && x.EmployeeTypeCode == model.EmployeeTypeCode).AsNoTracking().ToList();
            var bomLaborProtection = new BomLaborProtection();
            if(listBomLaborProtection.Count > 0)
            {
                // lọc theo năm
                bomLaborProtection = listBomLaborProtection.Where(x => x.FromDate.Year == model.Year).Where(x => x.FromDate.CompareTo(currentDate) < 0).OrderByDescending(x => x.FromDate).FirstOrDefault();
                if (bomLaborProtection is null)
                {
                    bomLaborProtection = listBomLaborProtection.Where(x => x.FromDate.CompareTo(currentDate) < 0).OrderByDescending(x => x.FromDate).FirstOrDefault();
                }
                if (bomLaborProtection != null)
                {
                    var result = new BomlaborProtectionResponseModel();

                    result.Header = bomLaborProtection;

                    // Lines are read for the chosen header, and Details stays unset when it has
                    // none.
                    var details = _dataContext.BomLaborProtectionDetail.Where(w => w.BomLaborProtectionId == bomLaborProtection.Id).ToList();

                    if (details != null && details.Count > 0)
                    {
                        result.Details = details;

                    }

                    return result;
                }
            }
            return null;

        }

        // check bomlaborprotection detail
        public async Task<bool> CheckRelationBomlaborProtectionDetail(Guid applicationId, Guid productProductId)
        {
            // Returns true when any detail line in the application has ObjectId equal to the given
            // product id.
            var bomProtectionDetail = await _dataContext.BomLaborProtectionDetail.Where(x => x.ApplicationId == applicationId && x.ObjectId == productProductId).ToListAsync();
            if (bomProtectionDetail != null && bomProtectionDetail.Count > 0)
            {
                return true;
            }
            return false;
        }
        //end check

        // generate code
        public string GenerateCode(Guid appId)
        {
            // Sorts all the application's codes by length and then by text, so 'BHLĐ/999' comes
            // before 'BHLĐ/1000' even though plain text order puts it after. The number after the
            // last slash of the final code is then incremented: with 'BHLĐ/009' and 'BHLĐ/010'
            // stored, 10 becomes 11 and the result is 'BHLĐ/011'. An application with no headers
            // starts at 001.
            var dataGet = _dataContext.BomLaborProtection.Where(x => x.ApplicationId == appId).ToList().OrderBy(x => x.Code?.Length).ThenBy(x => x.Code).ToList();

            if (dataGet.Count == 0)
            {
                return "BHLĐ/001";
            }
            else
            {
                string lastCode = dataGet.Last().Code;
                var number = Int32.Parse(lastCode.Substring(lastCode.LastIndexOf('/') + 1));
                var code = padLeadingZeros(number + 1);

                return "BHLĐ/"+ code;
            }
        }
        // end generate code

        public string padLeadingZeros(int num)
        {
            // Left-pads with zeros to at least three digits: 7 gives '007' and 42 gives '042',
            // while 1234 stays '1234'.
            var padded = num.ToString();
            while (padded.Length < 3)
                padded = "0" + padded;
            return padded;
        }
        
    }
}
