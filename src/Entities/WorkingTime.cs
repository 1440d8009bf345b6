/*
 * Entity row holding one WorkingDate; allocation plannings may refer to it.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class WorkingTime : AuditEntity
    {
        public Guid Id { get; set; }
        public DateTime WorkingDate { get; set; }
    }
}
