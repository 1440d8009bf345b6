/*
 * Paging request for work centers with an optional active-state filter.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkCenterQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
    }
}
