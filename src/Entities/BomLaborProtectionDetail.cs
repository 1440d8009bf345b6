/*
 * Entity row that ties one ObjectId to a BomLaborProtection through BomLaborProtectionId.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class BomLaborProtectionDetail : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid BomLaborProtectionId { get; set; }
        public Guid ObjectId { get; set; }
    }
}
