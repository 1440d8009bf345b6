/*
 * Contract the example uses to save a routing with its steps and read it back as a RoutingModel
 * whose RoutingDetails list those steps; its members match IRoutingRepository one for one.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IRoutingService
    {
        Task<Pagination<RoutingModel>> GetFilterAsync(Guid applicationId, RoutingQueryModel model);
        Task<RoutingModel> FindAsync(Guid applicationId, Guid id);
        Task<Routing> SaveAsync(Guid applicationId, RoutingModel model, Guid actorId);
        Task<List<Routing>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        bool CheckExistCode(Guid applicationId, string code);
        bool CheckExistCode(Guid applicationId, string code, Guid id);
    }
}
