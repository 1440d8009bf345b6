/*
 * Contract for work order planning data access: paging, lookup, single and bulk save, a paged read
 * of ProductionWorkOrderPlanningModel rows, deletion by work order id or by a list of ids, and a
 * list by work order id.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IWorkOrderPlanningRepository
    {
        Task<Pagination<WorkOrderPlanning>> GetFilterAsync(Guid applicationId, WorkOrderPlanningQueryModel model);
        /// <summary>
        /// The result is annotated nullable, so callers must handle null.
        /// </summary>
        Task<WorkOrderPlanning?> FindAsync(Guid applicationId, Guid id);
        Task<WorkOrderPlanning> SaveAsync(Guid applicationId, WorkOrderPlanning model, Guid actorId);
        Task<IEnumerable<WorkOrderPlanning>> SaveManyAsync(Guid applicationId, List<WorkOrderPlanning> models, Guid actorId);
        Task<Pagination<ProductionWorkOrderPlanningModel>> GetWorkOrderPlaning(Guid applicationId, WorkOrderPlanningQueryModel model);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid workOrderId);
        Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        /// <summary>
        /// The only member without an applicationId parameter.
        /// </summary>
        Task<List<WorkOrderPlanning>> GetByWorkOrderId(Guid Id);
    }
}
