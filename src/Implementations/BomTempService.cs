/*
 * Service layer for BomTemp rows that adds no logic of its own: each method awaits the repository
 * method of the same name, with the same arguments, and returns its result unchanged. Validation,
 * not-found handling and errors all come from the injected IBomTempRepository, and any exception
 * it throws reaches the caller as is. The methods are virtual, so a subclass can wrap any one of
 * them.
 */
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    /// <summary>
    /// Passes every call straight to the bill-of-materials repository.
    /// </summary>
    public class BomTempService : IBomTempService
    {
        /// <summary>
        /// Set once from the injected repository; every method goes through it.
        /// </summary>
        private IBomTempRepository _bomTempRepository;

        public BomTempService(IBomTempRepository bomTempRepository)
        {
            _bomTempRepository = bomTempRepository;
        }

        public virtual async Task<Pagination<BomTemp>> GetFilterAsync(Guid applicationId, BomTempQueryModel model)
        {
            return await _bomTempRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<BomTempModel> FindAsync(Guid applicationId, Guid id)
        {
            return await _bomTempRepository.FindAsync(applicationId, id);
        }

        /// <summary>
        /// Looks a row up by object id, metadata string and year instead of by the row's own id.
        /// </summary>
        public virtual async Task<BomTempModel> FindAsync(Guid applicationId, Guid objectId, string metadata, int year)
        {
            return await _bomTempRepository.FindAsync(applicationId, objectId, metadata, year);
        }

        public virtual async Task<BomTemp> SaveAsync(Guid applicationId, BomTempModel model, Guid actorId)
        {
            return await _bomTempRepository.SaveAsync(applicationId, model, actorId);
        }

        public virtual async Task<List<BomTemp>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _bomTempRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        public virtual async Task<List<Guid>> GetListProductProductAvailableDelete(Guid applicationId, List<Guid> productProductIds)
        {
            return await _bomTempRepository.GetListProductProductAvailableDelete(applicationId, productProductIds);
        }
    }
}
