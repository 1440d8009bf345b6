/*
 * Exposes notebook operations by passing each call straight to the injected notebook repository.
 * It adds no checks, caching or mapping of its own, so results and exceptions, such as not-found,
 * are exactly the repository's.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;
using System;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class NoteBookService : INoteBookService
    {
        private INoteBookRepository _noteBookRepository;
        public NoteBookService(INoteBookRepository noteBookRepository)
        {
            _noteBookRepository = noteBookRepository;
        }
        public virtual async Task<Pagination<NoteBook>> GetFilterAsync(Guid applicationId, NoteBookQueryModel model)
        {
            return await _noteBookRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<NoteBookModel> FindAsync(Guid applicationId, Guid id)
        {
            return await _noteBookRepository.FindAsync(applicationId, id);
        }

        /// <summary>
        /// The actor id is passed through unchanged. The repository records it as creator on
        /// inserts and as last modifier on updates and detail rows.
        /// </summary>
        public virtual async Task<NoteBook> SaveAsync(Guid applicationId, NoteBookModel model, Guid actorId)
        {
            return await _noteBookRepository.SaveAsync(applicationId, model, actorId);
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _noteBookRepository.DeleteManyAsync(applicationId, deleteIds);
        }
    }
}
