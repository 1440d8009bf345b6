/*
 * Handles work-center requests by passing each call, with its application id, straight to the
 * injected repository and returning the repository's result unchanged. No filtering, validation or
 * caching happens at this layer. Any rule about scoping, codes or deletion lives in the
 * repository.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class WorkCenterService : IWorkCenterService
    {
        // The repository
        private IWorkCenterRepository _workCenterRepository;

        /// <summary>
        /// The repository is kept for the life of the service, and every method below uses it.
        /// </summary>
        public WorkCenterService(IWorkCenterRepository workCenterRepository)
        {
            this._workCenterRepository = workCenterRepository;
        }


        /// <summary>
        /// Returns a page of work centers as the repository builds it from the query model; paging
        /// and sorting are left to the repository.
        /// </summary>
        public virtual async Task<Pagination<WorkCenter>> GetFilterAsync(Guid applicationId, WorkCenterQueryModel model)
        {
            return await _workCenterRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<WorkCenterModel> FindAsync(Guid applicationId, Guid id)
        {
            return await _workCenterRepository.FindAsync(applicationId, id);
        }

        public virtual async Task<WorkCenter> SaveAsync(Guid applicationId, WorkCenter model, Guid actorId)
        {
            return await _workCenterRepository.SaveAsync(applicationId, model, actorId);
        }

        public virtual async Task<List<WorkCenter>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _workCenterRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        /// <summary>
        /// Both code checks run synchronously and return the repository's answer directly; the
        /// second overload also passes an id along with the code.
        /// </summary>
        public bool CheckExistCode(Guid applicationId, string code)
        {
            return _workCenterRepository.CheckExistCode(applicationId, code);
        }

        public bool CheckExistCode(Guid applicationId, string code, Guid id)
        {
            return _workCenterRepository.CheckExistCode(applicationId, code, id);
        }
    }
}
