/*
 * Entity row for one work order. It belongs to a production and to a work centre through two
 * required ids, and carries planned and actual start and finish dates, expected and actual
 * durations, produced and producing quantities, and optional machine, operator and semi-finished
 * product links. WorkOrderPlanning rows refer to it by WorkOrderId.
 */
using GALREVAN.Framework.Entities.Metadata;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class WorkOrder : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public Guid WorkCenterId { get; set; }
        public Guid ProductionId { get; set; }
        public Guid? ObjectId { get; set; }
        public string? ProductionAvailability { get; set; }
        public decimal? QtyProduced { get; set; }
        public decimal? QtyProducing { get; set; }
        public string? State { get; set; }
        public DateTime? DatePlannedStart { get; set; }
        public DateTime? DatePlannedFinished { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateFinished { get; set; }
        public decimal? DurationExpected { get; set; }
        public decimal? Duration { get; set; }
        public decimal? DurationUnit { get; set; }
        /// <summary>
        /// DurationPercent is an int while the other duration fields are decimal.
        /// </summary>
        public int? DurationPercent { get; set; }
        public Guid? OperationId { get; set; }
        public Guid? FinalLotId { get; set; }
        /// <summary>
        /// Holds the id of another WorkOrder when set.
        /// </summary>
        public Guid? NextWorkOrderId { get; set; }
        public DateTime? ProductionDate { get; set; }
        public decimal? Capacity { get; set; }
        public Guid? MachineId { get; set; }
        public Guid? OperatorId { get; set; }
        public Guid? SemiFinishedProductId { get; set; }
        public Guid? SemiFinishedProductUnitId { get; set; }
        public decimal? QtySemiFinishedProduct { get; set; }
        public string? Description { get; set; }
        public decimal? TotalQtyPlanned { get; set; }
        public decimal? ConvertToKgResult { get; set; }
    }
}
