/*
 * Holds one work order together with its planning entries. It carries the fields that
 * WorkOrderRepository.SaveAsync merges onto a WorkOrder, plus PlanningDetails of WorkOrderPlanning
 * rows and metadata values through IMetadataContentObjs. Most fields are nullable, so an unset
 * value stays distinct from zero or an empty id.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business.Models
{
    public class ProductionWorkOrderPlanningModel : IMetadataContentObjs
    {
        public Guid Id { set; get; }
        public string Name { set; get; }
        /// <summary>
        /// WorkCenterId and ProductionId are non-nullable and hold Guid.Empty when unset.
        /// Guid.Empty is also the value that SaveAsync skips when merging.
        /// </summary>
        public Guid WorkCenterId { set; get; }
        public Guid ProductionId { set; get; }
        public Guid? ObjectId { set; get; }
        public string ProductionAvailability { set; get; }
        public decimal? QtyProduced { set; get; }
        public decimal? QtyProducing { set; get; }
        public string State { set; get; }
        public DateTime? DatePlannedStart { set; get; }
        public DateTime? DatePlannedFinished { set; get; }
        public DateTime? DateStart { set; get; }
        public DateTime? DateFinished { set; get; }
        public decimal? DurationExpected { set; get; }
        public decimal? Duration { set; get; }
        public decimal? DurationUnit { set; get; }
        public int? DurationPercent { set; get; }
        public Guid? OperationId { set; get; }
        public Guid? FinalLotId { set; get; }
        public Guid? NextWorkOrderId { set; get; }
        public DateTime? ProductionDate { set; get; }
        public decimal? Capacity { set; get; }
        public Guid? MachineId { set; get; }
        public Guid? OperatorId { set; get; }
        public Guid? SemiFinishedProductId { set; get; }
        public Guid? SemiFinishedProductUnitId { set; get; }
        public decimal? QtySemiFinishedProduct { set; get; }
        public string Description { set; get; }
        public decimal? TotalQtyPlanned { set; get; }
        public decimal? ConvertToKgResult { set; get; }
        /// <summary>
        /// Planning entries are entity rows attached to this one work order.
        /// </summary>
        public List<WorkOrderPlanning> PlanningDetails { set; get; }
        public List<MetadataValue> MetadataContentObjs { get; set; }
    }
}
