/*
 * Declares the production service: paged filtering, separate create and edit, lookup, state
 * changes, bulk delete, a search by source location and production master, and a direct update.
 * Every member is asynchronous and scoped by applicationId.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IProductionService
    {
        public const string Message_NotFound = "ProductionNotFound";

        /// <summary>
        /// Key paired with the locked-production refusal described on UpdateStateAsync.
        /// </summary>
        public const string Message_Lock = "ProductionIsLocked";

        /// <summary>
        /// The query model is written as Models.ProductionQueryModel, which names the type through
        /// its namespace.
        /// </summary>
        public Task<Pagination<Production>> GetFilterAsync(Guid applicationId, Models.ProductionQueryModel model);

        public Task<Production> CreateAsync(Guid applicationId, Production model, Guid actorId);

        public Task<Production> EditAsync(Guid applicationId, Production model, Guid actorId);

        public Task<Production> FindAsync(Guid applicationId, Guid Id);

        /// <summary>
        /// Completing a production completes its work orders; a locked one is refused with
        /// Message_Lock.
        /// </summary>
        public Task<Production> UpdateStateAsync(Guid applicationId, string state, Guid id, Guid actorId);

        public Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);

        Task<List<Production>> FindByLocationAnProductionMaster(Guid applicationId, Guid locationSrcId, Guid productionMasterId);
        /// <summary>
        /// Takes no actorId, unlike CreateAsync and EditAsync.
        /// </summary>
        Task<Production> UpdateProduction(Guid applicationId, Production model);
    }
}
