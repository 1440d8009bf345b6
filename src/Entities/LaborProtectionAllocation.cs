/*
 * Entity row for an allocation header naming a maintenance group, its leader and member counts, a
 * work type and a state, optionally tied to a ProductionMasterId. LaborProtectionAllocationDetail
 * rows refer to it by id.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class LaborProtectionAllocation : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid? ProductionMasterId { get; set; }
        public Guid? MaintenanceGroupId { get; set; }
        public string? MaintenanceGroupName { get; set; }
        public Guid? LeaderId { get; set; }
        public string? LeaderName { get; set; }
        public int? MemberQtyDelivery { get; set; }
        public int? MaintenanceGroupMember { get; set; }
        public string? WorkType { get; set; }
        public string? WorkTypeName { get; set; }
        public string? State { get; set; }
    }
}
