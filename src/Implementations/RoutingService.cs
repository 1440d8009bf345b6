/*
 * Exposes routing operations to callers by passing each request, with its arguments unchanged, to
 * the injected routing repository and returning its result. Paging, lookup, saving, bulk deletion
 * and code-uniqueness checks, along with the caching and per-application scoping, all happen in
 * that repository. Nothing here adds validation, caching or error handling, so an exception raised
 * by the repository, such as the not-found error from lookup, reaches the caller unchanged.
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
    public class RoutingService : IRoutingService
    {
        /// <summary>
        /// Set once in the constructor; every method below delegates to it.
        /// </summary>
        private IRoutingRepository _routingRepository;

        public RoutingService(IRoutingRepository routingRepository)
        {
            _routingRepository = routingRepository;
        }

        public virtual async Task<Pagination<RoutingModel>> GetFilterAsync(Guid applicationId, RoutingQueryModel model)
        {
            return await _routingRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<RoutingModel> FindAsync(Guid applicationId, Guid id)
        {
            return await _routingRepository.FindAsync(applicationId, id);
        }

        public virtual async Task<Routing> SaveAsync(Guid applicationId, RoutingModel model, Guid actorId)
        {
            return await _routingRepository.SaveAsync(applicationId, model, actorId);
        }

        public virtual async Task<List<Routing>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _routingRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        public virtual bool CheckExistCode(Guid applicationId, string code)
        {
            return _routingRepository.CheckExistCode(applicationId, code);
        }

        public virtual bool CheckExistCode(Guid applicationId, string code, Guid id)
        {
            return _routingRepository.CheckExistCode(applicationId, code, id);
        }
    }
}
