/*
 * Contract for production data access: paged filtering, a full list, lookup, single and bulk save,
 * single and bulk delete, a lookup by source location and production master, and UpdateProduction,
 * which takes no actor id.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IProductionRepository
    {
        Task<Pagination<Production>> GetFilterAsync(Guid applicationId, Models.ProductionQueryModel model);
        Task<IEnumerable<Production>> ListAllAsync(Guid applicationId, Models.ProductionQueryModel model);
        Task<Production> FindAsync(Guid applicationId, Guid id);
        Task<Production> SaveAsync(Guid applicationId, Production model, Guid actorId);
        /// <summary>
        /// DeleteAsync returns the production for one id, while DeleteManyAsync reports only a
        /// bool.
        /// </summary>
        Task<Production> DeleteAsync(Guid applicationId, Guid id);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        Task<List<Production>> SaveManyAsync(Guid applicationId, List<Production> productions, Guid actorId);
        Task<List<Production>> FindByLocationAnProductionMaster(Guid applicationId, Guid locationSrcId, Guid productionMasterId);
        Task<Production> UpdateProduction(Guid applicationId, Production model);
    }
}
