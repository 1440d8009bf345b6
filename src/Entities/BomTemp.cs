/*
 * Entity row for a BomTemp header: the object it is for, a quantity in a unit, and an optional
 * routing, picking type and company, with names stored beside the ids. BomTempLine rows point back
 * to it through BomTempId.
 */
using GALREVAN.Framework.Entities.Metadata;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class BomTemp : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public string? ObjectName { get; set; }
        public string? ObjectType { get; set; }
        public decimal Quantity { get; set; }
        public Guid UnitId { get; set; }
        public string? UnitName { get; set; }
        /// <summary>
        /// Optional; when null, the row names no routing.
        /// </summary>
        public Guid? RoutingId { get; set; }
        public string? RoutingName { get; set; }
        public string? Description { get; set; }
        public decimal? DeXe { get; set; }
        public string? Code { get; set; }
        public bool IsActive { get; set; }
        public string? Type { get; set; }
        public int? Order { get; set; }
        public string? ReadyToProduce { get; set; }
        public Guid? PickingTypeId { get; set; }
        public Guid? CompanyId { get; set; }
        public string? CompanyName { get; set; }
    }
}
