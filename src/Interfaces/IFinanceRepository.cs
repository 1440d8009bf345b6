/*
 * Declares the data contract for finance records: paged or unpaged listing from one
 * FinanceQueryModel, save, lookup, bulk delete, state and workflow updates, and tree-finance
 * creation by version. Every member returns a Task, and all but UpdateWorkflowAsync are scoped by
 * an applicationId.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Services;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IFinanceRepository
    {
        /// <summary>
        /// Interface constant, so callers read it as IFinanceRepository.Message_NotFound without
        /// needing an instance.
        /// </summary>
        public const string Message_NotFound = "FinanceNotFound";

        /// <summary>
        /// Returns one page of FinanceModel; GetAllAsync takes the same query model but returns an
        /// unpaged sequence.
        /// </summary>
        public Task<Pagination<FinanceModel>> GetFilterAsync(Guid applicationId, FinanceQueryModel model);

        public Task<IEnumerable<FinanceModel>> GetAllAsync(Guid applicationId, FinanceQueryModel model);

        /// <summary>
        /// Takes a FinanceModel but returns the Finance entity, while FindAsync returns a
        /// FinanceModel.
        /// </summary>
        public Task<Finance> SaveAsync(Guid applicationId, FinanceModel model, Guid actorId);

        public Task<FinanceModel> FindAsync(Guid applicationId, Guid Id);

        public Task<bool> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);

        public Task<Finance> UpdateStateFinance(Guid applicationId, Guid id, string state, Guid actorId);

        public Task<FinanceModel> FindAsyncWithVersion(Guid applicationId, FinanceQueryModel model);

        Task<FinanceModel> FindLatestVersiondAsync(Guid applicationId, FinanceQueryModel model);

        /// <summary>
        /// The int version argument has the same type as the values GetListTreeFinanceVersion
        /// returns for a year.
        /// </summary>
        Task<FinanceModel> CreateTreeFinance(Guid applicationId, DateTime time, Guid actorId, List<QuantityByRef> model, Guid productionMasterId, int version);

        Task<List<int>> GetListTreeFinanceVersion(Guid applicationId, int year);

        /// <summary>
        /// The only member without an applicationId parameter, and the actor comes as a RequestUser
        /// rather than a Guid.
        /// </summary>
        Task<Finance> UpdateWorkflowAsync(WorkflowFinaceUpdateModel model, RequestUser actor);

        Task<Finance> UpdateFinance(Guid applicationId, Finance model);

        Task<List<FinanceLaborProtecionDetailModel>> GetDetailFinanceLaborProtection(Guid applicationId, Guid Id, Guid financeId);
    }
}
