/*
 * Declares the notebook data-access contract, covering paged filtering, lookup by id, save and
 * batch delete, all scoped by application id.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Entities;
using System;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface INoteBookRepository
    {
        /// <summary>
        /// FindAsync and DeleteManyAsync use this text as the ArgumentException message when a
        /// notebook is not found.
        /// </summary>
        public const string Message_NotFound = "NoteBookNotFound";

        Task<Pagination<NoteBook>> GetFilterAsync(Guid applicationId, NoteBookQueryModel model);
        Task<NoteBook> SaveAsync(Guid applicationId, NoteBookModel model,Guid actorId);
        Task<NoteBookModel> FindAsync(Guid applicationId, Guid Id);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
