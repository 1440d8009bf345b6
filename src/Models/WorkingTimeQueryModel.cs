/*
 * Paging request for working time, with an optional start date and year.
 */
using GALREVAN.Framework.Common;
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkingTimeQueryModel : PaginationRequest

    {
        public DateTime? StartDate { set; get; }
        public int? Year { set; get; }
    }
}
