/*
 * Holds two optional filters, a state string and a production master id.
 */
using System;

namespace GALREVAN.SProduction.Business.Services
{
    public class LaborProtectionAllocationQueryModel
    {
        public string State { get; set; }
        public Guid? ProductionMasterId { get; set; }
    }
}
