/*
 * Entity row holding an optional quantity for one allocation detail, optionally tied to a
 * WorkingTime row by WorkingTimeId.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class LaborProtectionAllocationPlanning : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid LaborProtectionAllocationDetailId { get; set; }
        public Guid? WorkingTimeId { get; set; }
        public decimal? Quantity { get; set; }
    }
}
