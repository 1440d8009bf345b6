/*
 * Shapes for production work orders. ProductionWorkOrderPlanningModel holds one work order's
 * planned and actual dates, quantities, durations and resource references, along with its metadata
 * values and a nested list of WorkOrderPlanning rows. CreateWorkOrderRequestModel names the
 * production a work order is built for. WorkOrderQueryModel pages work orders with an optional
 * production filter.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business
{
    public class ProductionWorkOrderPlanningModel : IMetadataContentObjs
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Besides Id, Name, WorkCenterId and ProductionId are the only non-nullable fields, and
        /// Name has no initializer, so it stays null until set.
        /// </summary>
        public string Name { get; set; }
        public Guid WorkCenterId { get; set; }
        public Guid ProductionId { get; set; }
        public Guid? ObjectId { get; set; }
        public string? ProductionAvailability { get; set; }
        public decimal? QtyProduced { get; set; }
        public decimal? QtyProducing { get; set; }
        public string? State { get; set; }
        /// <summary>
        /// Planned and actual dates are kept as separate nullable pairs, so an order can carry a
        /// plan before it has started or finished.
        /// </summary>
        public DateTime? DatePlannedStart { get; set; }
        public DateTime? DatePlannedFinished { get; set; }
        public DateTime? DateStart { get; set; }
        public DateTime? DateFinished { get; set; }
        public decimal? DurationExpected { get; set; }
        public decimal? Duration { get; set; }
        public decimal? DurationUnit { get; set; }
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
        public string? Description { get; set; }
        public decimal? TotalQtyPlanned { get; set; }
        public decimal? ConvertToKgResult { get; set; }
        /// <summary>
        /// Planning rows travel nested under the work order and may be null.
        /// </summary>
        public List<WorkOrderPlanning>? PlanningDetails { get; set; }
        /// <summary>
        /// Cần gán metadataContentObjects để tạo/cập nhật dữ liệu metadata
        /// </summary>
        public List<MetadataValue>? MetadataContentObjs { get; set; }
        public ProductionWorkOrderPlanningModel()
        {
           
        }
    }
    public class CreateWorkOrderRequestModel
    {
        /// <summary>
        /// ProdId is non-nullable, so an omitted value arrives as the type default rather than
        /// null.
        /// </summary>
        public Guid ProdId { get; set; }
        public string? Description { get; set; }
    }

    public class WorkOrderQueryModel : PaginationRequest
    {
        public Guid? ProductionId { get; set; }
    }
}
