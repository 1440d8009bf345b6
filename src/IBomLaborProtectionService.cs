/*
 * Contract for labor-protection BOM records, each a BomLaborProtection header with
 * BomLaborProtectionDetail lines, covering filtered paging, save, lookup, bulk delete and a check
 * for detail rows that reference a product.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business
{
    public  interface IBomLaborProtectionService 
    {
        /// <summary>
        /// Shared not-found message text, reachable through the interface by implementations and
        /// callers.
        /// </summary>
        public const string Message_NotFound = "BomLabor not found";
       
        Task<Pagination<BomlaborProtectionViewModel>> GetFilterAsync(Guid applicationId, BomlaborProtectionRequestModel model);
        /// <summary>
        /// Takes the header and its detail lines together, plus the acting user's id.
        /// </summary>
        Task<BomlaborProtectionViewModel> SaveAsync(Guid applicationId, BomLaborProtection model, List<BomLaborProtectionDetail> details, Guid actorId);
        Task<BomlaborProtectionResponseModel> FindAsync(Guid Id);
        Task<List<BomLaborProtection>> DeleteManyAsync(Guid[] deleteIds);
        Task<BomlaborProtectionResponseModel> FindWithParamsAsync(BomlaborProtectionRequestModel model, Guid applicationId);
        Task<bool> CheckRelationBomlaborProtectionDetail(Guid applicationId, Guid productProductId);


    }
}
