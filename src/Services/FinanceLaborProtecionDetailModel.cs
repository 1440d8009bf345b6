/*
 * Plain data shapes with no behavior: a total for each object type broken into child allocation
 * lines, and a flat row that ties a work center to one BOM object and attribute value.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business.Services
{
    public class FinanceLaborProtecionDetailModel
    {
        public string ObjectType { get; set; }
        public decimal? Total { get; set; }
        public List<FinanceLaborProtectionChildrenModel> Children { get; set; }
    }
    public class FinanceLaborProtectionChildrenModel
    {
        public string Name { get; set; }
        public string AllocationBy { get; set; }
        public decimal? TotalAllocation { get; set; }
        public decimal? Amount { get; set; }
        public decimal? QuantityMember { get; set; }
        public decimal? TotalQuantityLine { get; set; }
        /// <summary>
        /// UnitPrice is double while the other amounts are decimal, so combining them in C# needs
        /// an explicit cast.
        /// </summary>
        public double? UnitPrice { get; set; }
        public decimal? TotalMoney { get; set; }
        public decimal? Capacity { get; set; }
    }
    public class WorkCenterBomLineModel
    { 
        public Guid WorkCenterId { get; set; }
        public string WorkCenterName { get; set; }
        public string ObjectGroup { get; set; }
        public string ObjectType { get; set; }
        public Guid ObjectId { get; set; }
        public string ObjectName { get; set; }
        /// <summary>
        /// BomQty is not nullable, so a row built without it carries zero.
        /// </summary>
        public decimal BomQty { get; set; }
        public Guid ObjectAttributeValueId { get; set; }
        public string ObjectAttributeValueName { get; set; }
        public Guid? BomTempId { get; set; }
    }
}
