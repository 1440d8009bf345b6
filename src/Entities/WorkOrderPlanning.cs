/*
 * Entity row that only ties a planning entry to a WorkOrder by WorkOrderId.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class WorkOrderPlanning : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid WorkOrderId { get; set; }
    }
}
