/*
 * Entity row for a work centre with a code, name, active flag, and optional start and stop times,
 * which the repository formats as hh:mm text.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class WorkCenter : AuditEntity
    {
        public Guid Id { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public bool IsActive { get; set; }
        public TimeSpan? TimeStart { get; set; }
        public TimeSpan? TimeStop { get; set; }
    }
}
