/*
 * Adds an optional active-status filter to the paging request.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.SProduction.Business
{
    public class NoteBookQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
    }
}
