/*
 * Shapes for labor protection BOM data: a view model that adds nothing to the entity, a response
 * pairing one header with its detail rows, and a paged request with filters.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Entities;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business
{
    public class BomlaborProtectionViewModel : BomLaborProtection
    {
    }

    public class BomlaborProtectionResponseModel
    {
        public BomLaborProtection? Header { get; set; }
        public List<BomLaborProtectionDetail>? Details { get; set; }
    }

    public class BomlaborProtectionRequestModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
        public string? EmployeeTypeCode { get; set; }
        /// <summary>
        /// Unlike the nullable filters, Year always has a value, 0 if unset.
        /// </summary>
        public int Year { get; set; }
    }
}
