/*
 * Entity row for one line of a BomTemp, linked through BomTempId, giving an object, its quantity,
 * and an optional operation, position and routing.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class BomTempLine : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid BomTempId { get; set; }
        public Guid ObjectId { get; set; }
        public string? ObjectName { get; set; }
        public string? ObjectType { get; set; }
        public string? ObjectGroup { get; set; }
        public decimal Quantity { get; set; }
        public Guid? OperationId { get; set; }
        /// <summary>
        /// Order is nullable, so a line may have no position.
        /// </summary>
        public int? Order { get; set; }
        public Guid? RoutingId { get; set; }
        public string? RoutingName { get; set; }
    }
}
