/*
 * Entity row for a production, with a free-text State, the routing and object names, and optional
 * links to an object, a production master, a source location and a BomTemp. ProductionState holds
 * the completed state value, and the example creates a production in the draft state.
 */
using GALREVAN.Framework.Entities.Metadata;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class Production : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public string? State { get; set; }
        public string? RoutingName { get; set; }
        public string? ObjectName { get; set; }
        public string? Origin { get; set; }
        public Guid? ObjectId { get; set; }
        public DateTime? DateStart { get; set; }
        public Guid? ProductionMasterId { get; set; }
        public Guid? LocationSrcId { get; set; }
        public Guid? BomTempId { get; set; }
        public bool IsLocked { get; set; }
    }
}
