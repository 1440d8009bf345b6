/*
 * Service layer for work orders with no logic of its own: each virtual method awaits the
 * IWorkOrderRepository method of the same name and returns its result unchanged. Paging,
 * validation and errors therefore all come from the repository. GetFilterAsync returns one page,
 * while ListAllAsync returns a plain list for the same query model.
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
    /// Passes every call straight to the work order repository.
    /// </summary>
    public class WorkOrderService : IWorkOrderService
    {
        private IWorkOrderRepository _workOrderRepository;

        public WorkOrderService(IWorkOrderRepository workOrderRepository)
        {
            _workOrderRepository = workOrderRepository;
        }

        public virtual async Task<Pagination<WorkOrder>> GetFilterAsync(Guid applicationId, WorkOrderQueryModel model)
        {
            return await _workOrderRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<List<WorkOrder>> ListAllAsync(Guid applicationId, WorkOrderQueryModel model)
        {
            return await _workOrderRepository.ListAllAsync(applicationId, model);
        }

        public virtual async Task<WorkOrder> FindAsync(Guid applicationId, Guid id)
        {
            return await _workOrderRepository.FindAsync(applicationId, id);
        }

        public virtual async Task<WorkOrder> SaveAsync(Guid applicationId, WorkOrder model, Guid actorId)
        {
            return await _workOrderRepository.SaveAsync(applicationId, model, actorId);
        }

        /// <summary>
        /// This overload deletes by an array of work order ids; the one below takes a single
        /// production id, and the compiler picks between them by argument type.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _workOrderRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid productionId)
        {
            return await _workOrderRepository.DeleteManyAsync(applicationId, productionId);
        }

        /// <summary>
        /// UpdateMany reports only a bool, while CreateMany returns the list the repository gives
        /// back.
        /// </summary>
        public virtual async Task<bool> UpdateMany(Guid applicationId, List<WorkOrder> model, Guid actorId)
        {
            return await _workOrderRepository.UpdateMany(applicationId, model, actorId);
        }

        public virtual async Task<List<WorkOrder>> CreateMany(Guid applicationId, List<WorkOrder> model, Guid actorId)
        {
            return await _workOrderRepository.CreateMany(applicationId, model, actorId);
        }
    }
}
