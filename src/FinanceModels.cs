/*
 * Plain data classes that carry finance figures and finance requests and have no behavior of their
 * own. FinanceModel pairs a record's cost, version and workflow fields with its FinanceDetail
 * lines. FinanceQueryModel adds finance filters to the shared pagination request, and
 * QuantityByRef groups a quantity under a product attribute value and a reference.
 * WorkflowFinaceUpdateModel carries a new workflow state and status for one document.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business
{
    public class FinanceModel : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public DateTime TimeOfFinance { get; set; }
        public string State { get; set; }
        public Decimal TotalCost { get; set; }
        public int Version { get; set; }
        public string WorkflowState { get; set; }
        public string WorkflowStatus { get; set; }
        public List<FinanceDetail> FinanceDetails { get; set; }
    }

    public class FinanceQueryModel : GALREVAN.Framework.Common.PaginationRequest
    {
        public DateTime TimeOfFinance { get; set; }
        public int Year { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? AttributeId { get; set; }
        public List<string> ObjectGroup { get; set; }
        /// <summary>
        /// Version, LocationId and AttributeId are nullable, so a query can leave them unset, while
        /// Year is a plain int and always has a value.
        /// </summary>
        public int? Version { get; set; }
    }

    public class QuantityByRef
    {
        public Guid ProductAttributeId { get; set; }
        public string ProductAttributeName { get; set; }
        public decimal TotalProductTemp { get; set; }
        public string ProductAttributeValue { get; set; }
        public Guid ProductAttributeValueId { get; set; }
        /// <summary>
        /// Quantity is nullable while TotalProductTemp is not, so only Quantity can be absent.
        /// </summary>
        public decimal? Quantity { get; set; }
        public string Unit { get; set; }
        public Guid ReferenceId { get; set; }
        public string ReferenceName { get; set; }
    }

    public class WorkflowFinaceUpdateModel
    {
        public Guid DocumentId { get; set; }
        public string WorkflowState { get; set; }
        public string WorkflowStatus { get; set; }
        /// <summary>
        /// IsInitial is nullable, so it can be true, false or left unset.
        /// </summary>
        public bool? IsInitial { get; set; }
    }
}
