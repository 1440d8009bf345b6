/*
 * Shapes for routings. RoutingModel carries one routing header with its metadata values and the
 * RoutingWorkcenter rows under it. RoutingQueryModel adds active-state and type filters to
 * PaginationRequest paging.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business
{
    public class RoutingModel : IMetadataContentObjs
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public bool IsActive { get; set; }
        public string? Code { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// The location is referenced by id, with its name carried alongside.
        /// </summary>
        public Guid? LocationId { get; set; }
        public string? LocationName { get; set; }
        public Guid? CompanyId { get; set; }
        public string? Type { get; set; }
        /// <summary>
        /// Cần gán metadataContentObjects để tạo/cập nhật dữ liệu metadata
        /// </summary>
        public List<MetadataValue>? MetadataContentObjs { get; set; }
        /// <summary>
        /// Thông tin chi tiết của Routing
        /// </summary>
        public List<RoutingWorkcenter>? RoutingDetails { get; set; }
       
    }
    public class RoutingQueryModel : PaginationRequest
    {
        public bool? IsActive { get; set; }
        /// <summary>
        /// Unlike IsActive, Type has no nullable marker, yet it has no initializer either, so an
        /// omitted value is still null.
        /// </summary>
        public string Type { get; set; }
    }
}
