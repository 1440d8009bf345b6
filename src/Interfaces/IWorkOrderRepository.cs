/*
 * Declares data access for WorkOrder records, with every call taking an application id. It offers
 * a paged filter and an unpaged list built from the same WorkOrderQueryModel, lookup by id, a
 * single save, and bulk update and create attributed to an actor. Deletion is offered either by a
 * set of ids or by a production id.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkOrderRepository
    {
        Task<Pagination<WorkOrder>> GetFilterAsync(Guid applicationId, WorkOrderQueryModel model);
        Task<List<WorkOrder>> ListAllAsync(Guid applicationId, WorkOrderQueryModel model);
        Task<WorkOrder> FindAsync(Guid applicationId, Guid id);
        Task<WorkOrder> SaveAsync(Guid applicationId, WorkOrder model, Guid actorId);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        /// <summary>
        /// This overload takes a single Guid, so passing one id binds here and is read as a
        /// production id, not as a work order id.
        /// </summary>
        Task<bool> DeleteManyAsync(Guid applicationId, Guid productionId);
        Task<bool> UpdateMany(Guid applicationId, List<WorkOrder> model, Guid actorId);
        Task<List<WorkOrder>> CreateMany(Guid applicationId, List<WorkOrder> model, Guid actorId);
    }
}
