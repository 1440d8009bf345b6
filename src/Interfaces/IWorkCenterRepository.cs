/*
 * Declares storage for work centers: paged filtering, save, lookup returning a WorkCenterModel,
 * bulk delete returning the affected entities, and checks for whether a code exists.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkCenterRepository
    {
        public const string Message_NotFound = "WorkCenterNotFound";

        public Task<Pagination<WorkCenter>> GetFilterAsync(Guid applicationId, WorkCenterQueryModel model);

        public Task<WorkCenter> SaveAsync(Guid applicationId, WorkCenter model, Guid actorId);

        public Task<WorkCenterModel> FindAsync(Guid applicationId, Guid Id);

        /// <summary>
        /// Returns the WorkCenter list rather than the bool that the other DeleteManyAsync members
        /// give.
        /// </summary>
        public Task<List<WorkCenter>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);

        /// <summary>
        /// Returns bool directly, not a Task; the overload below adds a Guid id argument.
        /// </summary>
        public bool CheckExistCode(Guid applicationId, string code);

        public bool CheckExistCode(Guid applicationId, string code, Guid id);
    }
}
