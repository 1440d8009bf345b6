/*
 * Entity row for a finance header with its time, state, total cost, version number, and workflow
 * state and status; FinanceDetail rows refer to it by FinanceId.
 */
using GALREVAN.Framework.Entities.Metadata;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class Finance : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public DateTime TimeOfFinance { get; set; }
        public string? State { get; set; }
        public decimal TotalCost { get; set; }
        public int Version { get; set; }
        public string? WorkflowState { get; set; }
        public string? WorkflowStatus { get; set; }
    }
}
