/*
 * Entity row for one line of a LaborProtectionAllocation, linked through
 * LaborProtectionAllocationId. It names an object, an employee type and an optional
 * BomLaborProtection, and holds allocation times and a planned total;
 * LaborProtectionAllocationPlanning rows refer to it.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class LaborProtectionAllocationDetail : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid LaborProtectionAllocationId { get; set; }
        public Guid? ObjectId { get; set; }
        public string? ObjectName { get; set; }
        public string? AllocationBy { get; set; }
        public string? EmployeeTypeCode { get; set; }
        public string? EmployeeType { get; set; }
        public Guid? BomLaborProtectionId { get; set; }
        public string? BomLaborProtectionName { get; set; }
        public int? AllocationTimes { get; set; }
        public decimal? TotalPlanningsValue { get; set; }
    }
}
