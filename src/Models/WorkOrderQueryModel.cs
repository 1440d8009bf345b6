/*
 * Paging request for work orders; GetFilterAsync reads ListId and ListAllAsync reads ProductionId.
 */
using GALREVAN.Framework.Common;
using System;

namespace GALREVAN.SProduction.Business.Models
{
    public class WorkOrderQueryModel : PaginationRequest
    {
        public Guid? ProductionId { set; get; }

    }
}
