/*
 * Declares the work center service with the same members, signatures and not-found key as
 * IWorkCenterRepository, so one class method can satisfy both interfaces.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkCenterService
    {
        public const string Message_NotFound = "WorkCenterNotFound";

        public Task<Pagination<WorkCenter>> GetFilterAsync(Guid applicationId, WorkCenterQueryModel model);

        public Task<WorkCenter> SaveAsync(Guid applicationId, WorkCenter model, Guid actorId);

        public Task<WorkCenterModel> FindAsync(Guid applicationId, Guid Id);

        /// <summary>
        /// Like the repository, returns the WorkCenter list rather than a bool.
        /// </summary>
        public Task<List<WorkCenter>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);

        /// <summary>
        /// Synchronous check; the overload below takes an additional Guid id.
        /// </summary>
        public bool CheckExistCode(Guid applicationId, string code);

        public bool CheckExistCode(Guid applicationId, string code, Guid id);
    }
}
