/*
 * Declares the notebook service contract, with the same four application-scoped operations as the
 * repository and its own message constants.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Entities;
using System;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface INoteBookService
    {
        public const string Message_NotFound = "NoteBookNotFound";
        public const string Message_ExistInBom = "NoteBookExistInBom";
        Task<Pagination<NoteBook>> GetFilterAsync(Guid applicationId, NoteBookQueryModel model);
        Task<NoteBook> SaveAsync(Guid applicationId, NoteBookModel model, Guid actorId);
        Task<NoteBookModel> FindAsync(Guid applicationId, Guid Id);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
