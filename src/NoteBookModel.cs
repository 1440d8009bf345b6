/*
 * Carries a notebook's editable fields, metadata values and work-center details between callers
 * and the repository's save and find operations.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business
{
    public class NoteBookModel : IMetadataContentObjs
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public Guid? LocationId { get; set; }
        public string LocationName { get; set; }
        public Guid? CompanyId { get; set; }
        public List<MetadataValue> MetadataContentObjs { get; set; }
        /// <summary>
        /// SaveAsync renumbers these details in list order, and FindAsync returns them sorted by
        /// Sequence.
        /// </summary>
        public List<NoteBookWorkcenter> NoteBookDetails { get; set; }
    }
}
