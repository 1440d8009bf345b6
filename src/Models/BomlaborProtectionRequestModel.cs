/*
 * Paging request for labor-protection BOMs filtered by active state, employee type code and year.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.SProduction.Business.Models
{
    public class BomlaborProtectionRequestModel: PaginationRequest
    {
        public bool? IsActive { set; get; }
        public string EmployeeTypeCode { set; get; }
        /// <summary>
        /// Year is a non-nullable int, so it is 0 when not supplied.
        /// </summary>
        public int Year { set; get; }
    }
}
