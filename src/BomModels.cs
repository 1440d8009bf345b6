/*
 * Request and response shapes for temporary bills of materials. BomTempModel carries one header
 * with its metadata values and a nested list of BomTempLineModel lines. The two query models add
 * optional filters on top of PaginationRequest paging.
 */
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities.Metadata;

namespace GALREVAN.SProduction.Business
{
    public class BomTempModel : IMetadataContentObjs
    {
        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public string? ObjectName { get; set; }
        public string? ObjectType { get; set; }
        /// <summary>
        /// Quantity and UnitId are non-nullable, so a header sent without them arrives with the
        /// type defaults rather than null.
        /// </summary>
        public decimal Quantity { get; set; }
        public Guid UnitId { get; set; }
        public string? UnitName { get; set; }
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
        /// <summary>
        /// Cần gán metadataContentObjects để tạo/cập nhật dữ liệu metadata
        /// </summary>
        public List<MetadataValue>? MetadataContentObjs { get; set; }
        /// <summary>
        /// Lines travel nested under their header, and the list is nullable, so a header may be
        /// sent with no lines at all.
        /// </summary>
        public List<BomTempLineModel>? BomTempDetails { get; set; }
    }

    public class BomTempLineModel : BomTempLine
    {
        /// <summary>
        /// Adds a non-nullable work center reference to the fields each line inherits from
        /// BomTempLine.
        /// </summary>
        public Guid WorkCenterId { get; set; }
    }

    public class BomTempQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
        public string? ObjectType { get; set; }
    }

    public class ProductionQueryModel : PaginationRequest
    {
        public string? State { get; set; }
        public Guid? ProductionMasterId { get; set; }
        public Guid? LocationSrcId { get; set; }
  
    }
}
