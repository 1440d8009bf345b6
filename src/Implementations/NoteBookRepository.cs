/*
 * Stores and reads notebooks, each scoped to an application id, together with their ordered
 * work-center detail rows, through the EF Core context. Paged filtering builds its query from
 * whichever criteria are set. The full per-application list is served from a cache. Save and
 * delete write through the context and then remove that cached list, so the next ListAllAsync
 * reloads it. Saving replaces a notebook's detail rows as a whole and renumbers them.
 */
using LinqKit;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class NoteBookRepository : INoteBookRepository
    {
        private readonly SProductionDbContext _dbContext;
        private readonly ICacheService _cacheService;
        /// <summary>
        /// Combined in BuildCacheKey, this gives keys such as "NoteBook-all-{applicationId}", one
        /// per application.
        /// </summary>
        private const string CachePrefix = "NoteBook-";
        public NoteBookRepository(SProductionDbContext dataContext, ICacheService cacheService)
        {
            _dbContext = dataContext;
            _cacheService = cacheService;
        }
        /// <summary>
        /// Only filters whose values are set narrow the query. The result is then sorted and paged.
        /// </summary>
        public virtual async Task<Pagination<NoteBook>> GetFilterAsync(Guid applicationId, NoteBookQueryModel model)
        {
            var query = _dbContext.NoteBooks.Where(s => s.ApplicationId.Equals(applicationId));
            var sortStr = string.Empty;

            // A null IsActive leaves both active and inactive notebooks in the result.
            if (model.IsActive != null)
            {
                query = query.Where(s => s.IsActive == model.IsActive);
            }
            if (model.ListId != null)
            {
                // A non-null but empty ListId matches no row, so the page comes back empty.
                query = query.Where(s => model.ListId.Contains(s.Id));
            }
            if (model.ListTextSearch != null && model.ListTextSearch.Count > 0)
            {
                // Starting from an empty predicate and adding only Or branches means any one term
                // matching any of the three fields keeps the row.
                var predicate = PredicateBuilder.New<NoteBook>();
                foreach (var textsSearch in model.ListTextSearch)
                {
                    predicate = predicate.Or(x => (x.Code.ToLower().Contains(textsSearch.ToLower()) ||
                                                x.Name.ToLower().Contains(textsSearch.ToLower()) ||
                                                x.LocationName.ToLower().Contains(textsSearch.ToLower())));
                }

                query = query.Where(predicate);
            }

            sortStr = QueryUtils.FormatSortInput(model.Sort);
            // With CurrentPage and PageSize both null, this returns page 1 with up to 20 rows.
            return await query.GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sortStr);
        }

        /// <summary>
        /// SaveAsync and DeleteManyAsync remove this cache entry, so a cached list only lasts until
        /// the next write for the same application.
        /// </summary>
        public virtual async Task<IEnumerable<NoteBook>> ListAllAsync(Guid applicationId)
        {
            var cacheKey = this.BuildCacheKey(applicationId);
            return await _cacheService.GetOrCreate(cacheKey, async () =>
            {
                return await _dbContext.NoteBooks.Where(s => s.ApplicationId.Equals(applicationId)).ToListAsync();
            });
        }

        public virtual async Task<NoteBookModel> FindAsync(Guid applicationId, Guid id)
        {
            // The application id is part of the match, so an id that belongs to another
            // application throws the same not-found ArgumentException.
            var item = _dbContext.NoteBooks.Where(s => s.ApplicationId == applicationId && s.Id == id).FirstOrDefault();
            if (item == null) throw new ArgumentException(INoteBookRepository.Message_NotFound);

            // Details are returned in Sequence order, which SaveAsync numbers from 1.
            var itemsDetail = _dbContext.NoteBookWorkCenters.Where(s => s.NoteBookId == id).OrderBy(s => s.Sequence).ToList();
            var noteBook = item.AutoMap<NoteBook, NoteBookModel>();
            noteBook.NoteBookDetails = itemsDetail;
            return noteBook;
        }

        public virtual async Task<NoteBook> SaveAsync(Guid applicationId, NoteBookModel model, Guid actorId)
        {

            //Save NoteBook
            var entity = _dbContext.NoteBooks.Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking().FirstOrDefault();
            // In the update branch this mapped copy is used only for its Id and CompanyId, which
            // both come from the model. It is also what the method returns.
            var newNoteBook = model.AutoMap<NoteBookModel, NoteBook>();
            if (entity == null)
            {
                // For an insert, any Id sent in the model is replaced by a new one. Its detail
                // rows are then linked to this new Id.
                newNoteBook.Id = Guid.NewGuid();
                newNoteBook.ApplicationId = applicationId;
                newNoteBook.CreatedByUserId = actorId;
                newNoteBook.CreatedOnDate = DateTime.Now;
                newNoteBook.LastModifiedOnDate = DateTime.Now;
                await _dbContext.NoteBooks.AddAsync(newNoteBook);
            }
            else
            {
                // The update is built from the model again, so fields absent from the model are
                // written as their defaults; the creator fields are kept from the stored row.
                var stored = entity;
                entity = model.AutoMap<NoteBookModel, NoteBook>();
                entity.CreatedByUserId = stored.CreatedByUserId;
                entity.CreatedOnDate = stored.CreatedOnDate;
                entity.LastModifiedOnDate = DateTime.Now;
                entity.LastModifiedByUserId = actorId;
                entity.ApplicationId = applicationId;
                // Update attaches this new instance as modified. The lookup used AsNoTracking, so
                // no other instance with the same key is already tracked.
                _dbContext.NoteBooks.Update(entity);
            }

            //Save NoteBookDetail
            var noteBookDetails = _dbContext.NoteBookWorkCenters.Where(s => s.NoteBookId == newNoteBook.Id);
            // For a new notebook the Id is fresh, so nothing is removed. For an update, every old
            // detail row is deleted and the model's rows are added in its place.
            _dbContext.NoteBookWorkCenters.RemoveRange(noteBookDetails);
            // Sequence runs from 1 to the number of details. For 3 details the sequences are 1, 2
            // and 3, and IsLast is true only on the third.
            var index = 1;
            foreach (var item in model.NoteBookDetails)
            {
                // Details that already have an Id keep it. Only details with an empty Id get a new
                // one.
                if (item.Id == Guid.Empty) { item.Id = Guid.NewGuid(); };
                item.NoteBookId = newNoteBook.Id;
                item.CompanyId = newNoteBook.CompanyId;
                item.Sequence = index;
                item.CreatedByUserId = actorId;
                item.CreatedOnDate = DateTime.Now;
                item.LastModifiedOnDate = DateTime.Now;
                item.LastModifiedByUserId = actorId;
                item.IsLast = item.Sequence == model.NoteBookDetails.Count;

                index += 1;
            }

            

            await _dbContext.NoteBookWorkCenters.AddRangeAsync(model.NoteBookDetails);
            // The notebook change, the detail removals and the detail inserts are all saved in
            // this one call.
            await _dbContext.SaveChangesAsync();
            InvalidCache(applicationId);

            return newNoteBook;
        }

        /// <summary>
        /// If any id is not found in the application, an ArgumentException is thrown before
        /// SaveChangesAsync, so nothing from the batch is saved. Otherwise the method returns true.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            foreach (var id in deleteIds)
            {
                var noteBook = await _dbContext.NoteBooks.FirstOrDefaultAsync(x => x.ApplicationId == applicationId && x.Id == id);
                var noteBookDetails = _dbContext.NoteBookWorkCenters.Where(s => s.NoteBookId == noteBook.Id);
                if (noteBook == null) throw new ArgumentException(INoteBookRepository.Message_NotFound);

                _dbContext.NoteBooks.Remove(noteBook);
                _dbContext.NoteBookWorkCenters.RemoveRange(noteBookDetails);
            }
            await this._dbContext.SaveChangesAsync();
            InvalidCache(applicationId);
            return true;
        }
        public void InvalidCache(Guid applicationId)
        {
            string cacheKey = BuildCacheKey(applicationId);
            _cacheService.Remove(cacheKey);
        }
        /// <summary>
        /// For example, an application id g gives the key "NoteBook-all-g".
        /// </summary>
        private string BuildCacheKey(Guid applicationId)
        {
            return $"{CachePrefix}all-{applicationId}";
        }
    }
}
