/*
 * Entity row for one cost line of a Finance header, with an optional location, attribute and
 * object and several nullable quantities and costs.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class FinanceDetail : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid FinanceId { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? AttributeId { get; set; }
        public string? ObjectGroup { get; set; }
        public string? ObjectType { get; set; }
        public Guid? ObjectId { get; set; }
        public string? ObjectName { get; set; }
        public decimal? BomQty { get; set; }
        public decimal? ObjectAttributeValueQty { get; set; }
        public decimal? WorkOrderPlanningQty { get; set; }
        public decimal? Capacity { get; set; }
        public decimal? TotalCost { get; set; }
        /// <summary>
        /// UnitPrice is a double while the other amounts are decimal, so arithmetic that mixes them
        /// needs an explicit cast.
        /// </summary>
        public double? UnitPrice { get; set; }
    }
}
