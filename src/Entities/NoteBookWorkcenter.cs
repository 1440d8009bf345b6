/*
 * Entity row for one ordered entry of a NoteBook: Sequence gives its position and IsLast marks the
 * final one.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class NoteBookWorkcenter : AuditEntity
    {
        public Guid Id { get; set; }
        public Guid NoteBookId { get; set; }
        public Guid? CompanyId { get; set; }
        public int Sequence { get; set; }
        public bool IsLast { get; set; }
    }
}
