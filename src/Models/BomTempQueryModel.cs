/*
 * Paging request for BOM templates with optional active-state and object-type filters.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.SProduction.Business.Models
{
    public class BomTempQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }

        public string ObjectType { get; set; }
    }
}
