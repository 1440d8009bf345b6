/*
 * Carries a BOM template: the produced object with its quantity and unit, an optional routing,
 * company and picking type, and display names beside the ids. Metadata values come through
 * IMetadataContentObjs, and the lines come as BomTempLineModel.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business.Models
{
    public class BomTempModel : IMetadataContentObjs
    {
        public Guid Id { set; get; }
        public Guid ObjectId { set; get; }
        public string ObjectName { set; get; }
        public string ObjectType { set; get; }
        public decimal Quantity { set; get; }
        public Guid UnitId { set; get; }
        public string UnitName { set; get; }
        public Guid? RoutingId { set; get; }
        public string RoutingName { set; get; }
        public string Description { set; get; }
        public decimal? DeXe { set; get; }
        public string Code { set; get; }
        public bool IsActive { set; get; }
        public string Type { set; get; }
        public int? Order { set; get; }
        public string ReadyToProduce { set; get; }
        public Guid? PickingTypeId { set; get; }
        public Guid? CompanyId { set; get; }
        public string CompanyName { set; get; }
        public List<MetadataValue> MetadataContentObjs { set; get; }
        /// <summary>
        /// The lines use BomTempLineModel, so each line also holds a WorkCenterId.
        /// </summary>
        public List<BomTempLineModel> BomTempDetails { set; get; }
    }
}
