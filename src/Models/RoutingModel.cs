/*
 * Carries a routing with its header fields, optional location and company, metadata values, and
 * its work-center steps as RoutingWorkcenter rows in RoutingDetails.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business.Models
{
    public class RoutingModel : IMetadataContentObjs
    {
        public Guid Id { set; get; }
        public string Name { set; get; }
        public bool IsActive { set; get; }
        public string Code { set; get; }
        public string Description { set; get; }
        public Guid? LocationId { set; get; }
        /// <summary>
        /// Display name carried beside the optional LocationId.
        /// </summary>
        public string LocationName { set; get; }
        public Guid? CompanyId { set; get; }
        public string Type { set; get; }

        public List<MetadataValue> MetadataContentObjs { set; get; }
        public List<RoutingWorkcenter> RoutingDetails { set; get; }
    }
}
