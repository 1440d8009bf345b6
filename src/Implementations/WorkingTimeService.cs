/*
 * Handles working-time requests by forwarding each call unchanged to the injected repository.
 * Caching, application scoping and the insert-or-update decision all happen in the repository, so
 * this layer adds no rules of its own.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class WorkingTimeService : IWorkingTimeService
    {
        // The repository
        private IWorkingTimeRepository _workingTimeRepository;

        public WorkingTimeService(IWorkingTimeRepository workingTimeRepository)
        {
            this._workingTimeRepository = workingTimeRepository;
        }

        #region REPOSITORY Method repository
        /// <summary>
        /// Returns the repository's filtered list in full, ordered by working date, with no paging
        /// at this level.
        /// </summary>
        public virtual async Task<List<WorkingTime>> GetFilterAsync(Guid applicationId, WorkingTimeQueryModel model)
        {
            return await _workingTimeRepository.GetFilterAsync(applicationId,model);
        }

        public virtual async Task<WorkingTime> FindAsync(Guid applicationId, Guid id)
        {
            return await _workingTimeRepository.FindAsync(applicationId, id);
        }

        /// <summary>
        /// Inserts when no record with the model's id exists for the application, and updates
        /// otherwise; in both cases the repository then clears its cached list.
        /// </summary>
        public virtual async Task<WorkingTime> SaveAsync(Guid applicationId, WorkingTime model, Guid actorId)
        {
            return await _workingTimeRepository.SaveAsync(applicationId, model, actorId);
        }
        /// <summary>
        /// Resolves to true unless the repository throws, so the result does not show whether any
        /// record was actually removed.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _workingTimeRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        #endregion REPOSITORY Method repository
    }
}
