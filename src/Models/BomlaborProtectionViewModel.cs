/*
 * View model that adds no members to the BomLaborProtection entity.
 */
using GALREVAN.SProduction.Entities;


namespace GALREVAN.SProduction.Business.Models
{
    public class BomlaborProtectionViewModel:BomLaborProtection
    {
        public BomlaborProtectionViewModel()
        {
        }
    }
}
