/*
 * Entity row for a note book with a name, code, description and active flag, and an optional
 * location and company; NoteBookWorkcenter rows refer to it by NoteBookId.
 */
using GALREVAN.Framework.Entities.Metadata;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class NoteBook : BaseMetadataContentObjsEntity
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public bool IsActive { get; set; }
        public string? Code { get; set; }
        public string? Description { get; set; }
        public Guid? LocationId { get; set; }
        public string? LocationName { get; set; }
        public Guid? CompanyId { get; set; }
    }
}
