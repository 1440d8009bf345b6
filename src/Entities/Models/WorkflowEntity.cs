using System;

namespace GALREVAN.SProduction.Entities.Models
{
    /// <summary>
    /// The document and the command that a workflow link carries.
    /// </summary>
    public class WorkflowEntity
    {
        public Guid DocumentId { get; set; }
        public string? WorkflowCommand { get; set; }
    }
}
