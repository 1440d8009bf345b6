/*
 * Entity row with a name, code, active flag, employee type code and starting date, plus the audit
 * fields that AuditEntity supplies.
 */
using GALREVAN.Framework.Entities;
using System;

namespace GALREVAN.SProduction.Entities
{
    public class BomLaborProtection : AuditEntity
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public string? Code { get; set; }
        public bool IsActive { get; set; }
        public string? EmployeeTypeCode { get; set; }
        public DateTime FromDate { get; set; }
    }
}
