/*
 * Paging request for work order planning, optionally limited to one production.
 */
using GALREVAN.Framework.Common;
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkOrderPlanningQueryModel : PaginationRequest
    {
        public Guid? ProductionId { set; get; }
    }
}
