/*
 * Paging request for productions with optional filters for state, master, source location and
 * object.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Entities;
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class ProductionQueryModel : PaginationRequest
    {
        public string State { set; get; }
        public Guid? ProductionMasterId { set; get; }
        public Guid? LocationSrcId { set; get; }
        public Guid? ObjectId { set; get; }
        /// <summary>
        /// StartDateFrom and StartDateTo bound a start-date range, and either end may be left null.
        /// </summary>
        public DateTime? StartDateTo { set; get; }
        public DateTime? StartDateFrom { set; get; }
    }
}
