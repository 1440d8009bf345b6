/*
 * Declares data access for WorkingTime records per application id: a filtered query that returns a
 * plain list rather than a page, lookup by id, a save attributed to an actor, and bulk delete by
 * ids.
 */
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkingTimeRepository
    {
        Task<List<WorkingTime>> GetFilterAsync(Guid applicationId, WorkingTimeQueryModel model);
        Task<WorkingTime> FindAsync(Guid applicationId, Guid id);
        Task<WorkingTime> SaveAsync(Guid applicationId, WorkingTime model, Guid actorId);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
    }
}
