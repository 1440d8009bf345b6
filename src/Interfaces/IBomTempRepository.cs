/*
 * Contract for BomTemp data access that BomTempService forwards to, one method at a time.
 * IBomTempService has the same members, so a change here needs the matching change there and in
 * the service.
 */
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.SProduction.Business.Interfaces
{
    public interface IBomTempRepository
    {
        Task<Pagination<BomTemp>> GetFilterAsync(Guid applicationId, BomTempQueryModel model);
        Task<BomTempModel> FindAsync(Guid applicationId, Guid id);
        Task<BomTempModel> FindAsync(Guid applicationId, Guid objectId, string metadata, int year);
        Task<BomTemp> SaveAsync(Guid applicationId, BomTempModel model, Guid actorId);
        Task<List<BomTemp>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds);
        Task<List<Guid>> GetListProductProductAvailableDelete(Guid applicationId, List<Guid> productProductIds);
    }
}
