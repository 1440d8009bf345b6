/*
 * Exposes planning operations by forwarding each call unchanged to the injected repository, with
 * no checks or changes of its own. Paging, caching, insert-or-update decisions, timestamps and
 * cache invalidation all take place in the repository. Only filtering, lookup, single and batch
 * save, delete by ids and the work-order paged view are offered here.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class WorkOrderPlanningService : IWorkOrderPlanningService
    {
        /// <summary>
        /// Set once in the constructor and used by every method.
        /// </summary>
        private IWorkOrderPlanningRepository _workOrderPlanningRepository;
        public WorkOrderPlanningService(IWorkOrderPlanningRepository workOrderPlanningRepository)
        {
            _workOrderPlanningRepository = workOrderPlanningRepository;
        }
        public virtual async Task<Pagination<WorkOrderPlanning>> GetFilterAsync(Guid applicationId, WorkOrderPlanningQueryModel model)
        {
           return await _workOrderPlanningRepository.GetFilterAsync(applicationId, model);
        }
        public virtual async Task<WorkOrderPlanning?> FindAsync(Guid applicationId, Guid id)
        {
            return await _workOrderPlanningRepository.FindAsync(applicationId, id);
        }
        /// <summary>
        /// Returns the repository's result, which on update is the caller's instance.
        /// </summary>
        public virtual async Task<WorkOrderPlanning> SaveAsync(Guid applicationId, WorkOrderPlanning model, Guid actorId)
        {
            return await _workOrderPlanningRepository.SaveAsync(applicationId, model, actorId);
        }
        /// <summary>
        /// The repository returns true whether or not any ids matched.
        /// </summary>
        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _workOrderPlanningRepository.DeleteManyAsync(applicationId, deleteIds);
        }
        public virtual async Task<IEnumerable<WorkOrderPlanning>> SaveManyAsync(Guid applicationId, List<WorkOrderPlanning> models, Guid actorId)
        {
            return await _workOrderPlanningRepository.SaveManyAsync(applicationId, models , actorId);
        }
        /// <summary>
        /// Results are paged by work order, each carrying its own planning rows.
        /// </summary>
        public virtual async Task<Pagination<ProductionWorkOrderPlanningModel>> GetWorkOrderPlaning(Guid applicationId, WorkOrderPlanningQueryModel model)
        {
            return await _workOrderPlanningRepository.GetWorkOrderPlaning(applicationId, model);
        }
    }
}
