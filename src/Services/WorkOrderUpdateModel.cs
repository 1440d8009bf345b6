/*
 * Carries the editable fields of a work order keyed by Id. Apart from Id, every value-type field
 * is nullable, so a caller can leave any of them unset.
 */
using System;

namespace GALREVAN.SProduction.Business.Services
{
    public class WorkOrderUpdateModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid? WorkCenterId { get; set; }
        public Guid? ProductionId { get; set; }
        public Guid? ObjectId { get; set; }
        public string ProductionAvailability { get; set; }
        public decimal? QtyProduced { get; set; }
        public decimal? QtyProducing { get; set; }
        public string State { get; set; }
        public DateTime? DatePlannedStart { get; set; }
        public DateTime? DatePlannedFinished { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateFinished { get; set; }
        public decimal? DurationExpected { get; set; }
        public decimal? Duration { get; set; }
        public decimal? DurationUnit { get; set; }
        /// <summary>
        /// DurationPercent is an int, unlike the decimal durations around it, so it cannot hold
        /// fractional percentages.
        /// </summary>
        public int? DurationPercent { get; set; }
        public Guid? OperationId { get; set; }
        public Guid? FinalLotId { get; set; }
        public Guid? NextWorkOrderId { get; set; }
        public DateTime? ProductionDate { get; set; }
        public decimal? Capacity { get; set; }
        public Guid? MachineId { get; set; }
        public Guid? OperatorId { get; set; }
        public Guid? SemiFinishedProductId { get; set; }
        public Guid? SemiFinishedProductUnitId { get; set; }
        public decimal? QtySemiFinishedProduct { get; set; }
        /// <summary>
        /// Description is the only string with the nullable annotation, which takes effect only
        /// where nullable reference types are enabled. The other strings are unannotated.
        /// </summary>
        public string? Description { get; set; }
        public decimal? TotalQtyPlanned { get; set; }
        public decimal? ConvertToKgResult { get; set; }
    }
}
