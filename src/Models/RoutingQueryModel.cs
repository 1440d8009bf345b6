/*
 * Paging request for routings with optional active-state and type filters.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.SProduction.Business.Models
{
    public class RoutingQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }

        public string Type { get; set; }
    }
}
