/*
 * Business layer for productions that sits on top of IProductionRepository and adds rules before
 * data is stored. Most methods pass straight through to the repository. CreateAsync takes the
 * production Name from the "mrp.production" sequence. UpdateStateAsync refuses locked productions.
 * When the new state is ProductionState.Completed, it marks the production's work orders
 * "completed" through IWorkOrderRepository before saving the production itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Entities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Business;
using GALREVAN.SProduction.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.BaseService.Business.Sequence;
using GALREVAN.BaseService.Business.Sequence.Models;

namespace GALREVAN.SProduction.Business.Implementations
{
    public class ProductionService : IProductionService
    {
        private IProductionRepository _productionRepository;
        private ISequenceService _sequenceService;
        private IWorkOrderRepository _workOrderRepository;

        public ProductionService(IProductionRepository productionRepository, ISequenceService sequenceService,
        IWorkOrderRepository workOrderRepository)
        {
            _productionRepository = productionRepository;
            _sequenceService = sequenceService;
            _workOrderRepository = workOrderRepository;
        }

        public virtual async Task<Pagination<Production>> GetFilterAsync(Guid applicationId, Models.ProductionQueryModel model)
        {
            return await _productionRepository.GetFilterAsync(applicationId, model);
        }

        public virtual async Task<Production> FindAsync(Guid applicationId, Guid id)
        {
            return await _productionRepository.FindAsync(applicationId, id);
        }

        /// <summary>
        /// Any Name supplied by the caller is overwritten with the next value of the
        /// "mrp.production" sequence. The value is drawn before saving, so a failed save still uses
        /// up a sequence value.
        /// </summary>
        public virtual async Task<Production> CreateAsync(Guid applicationId, Production model, Guid actorId)
        {
            var sequenceCode = await _sequenceService.GetNextSequenceByCode(applicationId, "mrp.production", true);
            model.Name = sequenceCode.Value;
            return await _productionRepository.SaveAsync(applicationId, model, actorId);
        }

        public virtual async Task<Production> EditAsync(Guid applicationId, Production model, Guid actorId)
        {
            // Unlike CreateAsync, this keeps the caller's Name. The repository treats an unknown
            // id as an insert.
            return await _productionRepository.SaveAsync(applicationId, model, actorId);
        }

        /// <summary>
        /// Loads the production, rejects a missing one with "ProductionNotFound" and a locked one
        /// with "ProductionIsLocked", then sets the state. The whole row is saved through
        /// SaveAsync, which refreshes its modification fields.
        /// </summary>
        public virtual async Task<Production> UpdateStateAsync(Guid applicationId, string state, Guid id, Guid actorId)
        {
            var production = await FindAsync(applicationId, id);
            if (production == null) throw new ArgumentException("ProductionNotFound");
            if (production.IsLocked) throw new ArgumentException("ProductionIsLocked");
            production.State = state;

            // Only the Completed state cascades. Every work order found for this production is set
            // to "completed" and written with UpdateMany before the production itself is saved.
            if(production.State == ProductionState.Completed) {
                var workOrders = await _workOrderRepository.ListAllAsync(applicationId, new WorkOrderQueryModel{ProductionId = production.Id});
                foreach (var workOrder in workOrders)
                {
                    workOrder.State = "completed";
                }
                await _workOrderRepository.UpdateMany(applicationId, workOrders, actorId);
            }
            return await _productionRepository.SaveAsync(applicationId, production, actorId);
        }

        public virtual async Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            return await _productionRepository.DeleteManyAsync(applicationId, deleteIds);
        }

        public async Task<List<Production>> FindByLocationAnProductionMaster(Guid applicationId, Guid locationSrcId, Guid productionMasterId)
        {
            return await _productionRepository.FindByLocationAnProductionMaster(applicationId, locationSrcId, productionMasterId);
        }

        public async Task<Production> UpdateProduction(Guid applicationId, Production model)
        {
            return await _productionRepository.UpdateProduction(applicationId, model);
        }
    }
}
