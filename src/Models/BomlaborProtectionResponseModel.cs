/*
 * Pairs one labor-protection BOM header with its detail lines.
 */
using GALREVAN.SProduction.Entities;
using System.Collections.Generic;

namespace GALREVAN.SProduction.Business.Models
{
    public class BomlaborProtectionResponseModel
    {
        public BomLaborProtection Header { set; get; }
        public List<BomLaborProtectionDetail> Details { set; get; } 
    }
}
