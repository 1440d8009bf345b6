/*
 * Entity row for one routing step: the work centre it uses, its Sequence position and an IsLast
 * flag; work centre deletion skips any work centre referenced here.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class RoutingWorkcenter : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid RoutingId { get; set; }
        public Guid WorkCenterId { get; set; }
        public Guid? CompanyId { get; set; }
        public int Sequence { get; set; }
        public bool IsLast { get; set; }
    }
}
