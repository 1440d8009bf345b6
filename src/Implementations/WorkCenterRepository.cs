/*
 * Reads and writes WorkCenter rows through the production DbContext, limiting each work centre
 * query to one application id. Filtering builds one query from optional criteria and returns a
 * page of it; lookup maps a row to a model with its times as text; saving inserts or updates in
 * one SaveChangesAsync; deletion skips work centres that a routing step still uses. The
 * CheckExistCode pair lets a caller test a code before saving, and the second overload ignores the
 * row being edited.
 */
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;
using GALREVAN.Framework.Common;
using GALREVAN.SProduction.Business.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using LinqKit;

namespace GALREVAN.SProduction.Business.Implementations
{
    /// <summary>
    /// Data access for work centres, always scoped to one application id.
    /// </summary>
    public class WorkCenterRepository : IWorkCenterRepository
    {
        private readonly SProductionDbContext _dbContext;

        public WorkCenterRepository(SProductionDbContext dataContext)
        {
            _dbContext = dataContext;
        }

        public virtual async Task<Pagination<WorkCenter>> GetFilterAsync(Guid applicationId, WorkCenterQueryModel model)
        {
            IQueryable<WorkCenter> query = _dbContext.WorkCenters.Where(s => s.ApplicationId.Equals(applicationId));

            if (model.IsActive != null)
            {
                query = query.Where(s => s.IsActive == model.IsActive);
            }

            // A null list skips this filter, but an empty list matches no row, so the page comes
            // back empty.
            if (model.ListId != null)
            {
                query = query.Where(s => model.ListId.Contains(s.Id));
            }

            // Search terms are ORed together; a work centre matches if any term appears,
            // case-insensitively, in its code or name.
            if (model.ListTextSearch != null && model.ListTextSearch.Any())
            {
                var predicate = PredicateBuilder.New<WorkCenter>();
                foreach (var textSearch in model.ListTextSearch)
                {
                    // Each term's lambda captures its own loop variable, and the Any check above
                    // ensures at least one Or is added before the predicate is used.
                    predicate = predicate.Or(x =>
                        x.Code.ToLower().Contains(textSearch.ToLower()) ||
                        x.Name.ToLower().Contains(textSearch.ToLower()));
                }
                query = query.Where(predicate);
            }

            string sortInput = QueryUtils.FormatSortInput(model.Sort);
            // Missing paging values default to page 1 with 20 rows.
            return await query.GetPagedOrderAsync(model.CurrentPage ?? 1, model.PageSize ?? 20, sortInput);
        }

        public virtual async Task<WorkCenterModel> FindAsync(Guid applicationId, Guid id)
        {
            var workCenter = _dbContext.WorkCenters.Where(s => s.ApplicationId == applicationId && s.Id == id).FirstOrDefault();
            if (workCenter == null) throw new ArgumentException(IWorkCenterRepository.Message_NotFound);

            var result = AutoMapperUtils.AutoMap<WorkCenter, WorkCenterModel>(workCenter);
            // The TimeSpan hh format gives the hours part without days: 7 h 30 min gives "07:30",
            // and one day plus two hours gives "02:00". A null time stays null.
            result.TimeStartString = workCenter.TimeStart?.ToString(@"hh\:mm");
            result.TimeStopString = workCenter.TimeStop?.ToString(@"hh\:mm");
            return result;
        }

        public virtual async Task<WorkCenter> SaveAsync(Guid applicationId, WorkCenter model, Guid actorId)
        {
            // AsNoTracking keeps the row found here out of the change tracker, so updating a
            // separate instance with the same key below does not clash with a tracked copy.
            var entity = _dbContext.WorkCenters
                .Where(s => s.Id == model.Id && s.ApplicationId == applicationId).AsNoTracking()
                .FirstOrDefault();

            if (entity == null)
            {
                // Any id with no matching row in this application, including an empty Guid, leads
                // to an insert under a fresh id, which replaces whatever id the caller passed.
                model.Id = Guid.NewGuid();
                model.ApplicationId = applicationId;
                model.CreatedByUserId = actorId;
                model.CreatedOnDate = DateTime.Now;
                model.LastModifiedOnDate = DateTime.Now;
                await _dbContext.WorkCenters.AddAsync(model);
            }
            else
            {
                // The stored creator and creation date override the caller's values before the
                // model is copied.
                model.CreatedByUserId = entity.CreatedByUserId;
                model.CreatedOnDate = entity.CreatedOnDate;
                entity = AutoMapperUtils.AutoMap<WorkCenter, WorkCenter>(model);
                entity.LastModifiedOnDate = DateTime.Now;
                entity.LastModifiedByUserId = actorId;
                entity.ApplicationId = applicationId;
                // Update marks every property as modified, so every column is written from the
                // copy.
                _dbContext.WorkCenters.Update(entity);
            }
            await _dbContext.SaveChangesAsync();
            // Returns the caller's object; on update, the modified stamps were set only on the
            // mapped copy.
            return model;
        }

        /// <summary>
        /// Removes, in one save, the application's work centres among the ids that no routing step
        /// uses, and returns those removed.
        /// </summary>
        public virtual async Task<List<WorkCenter>> DeleteManyAsync(Guid applicationId, Guid[] deleteIds)
        {
            var workCenters = await _dbContext.WorkCenters.Where(s => s.ApplicationId == applicationId && deleteIds.Contains(s.Id)).ToListAsync();
            // Each candidate runs its own Any query, and routing steps of every application count,
            // not only this one. Example: for ids A and B, where a routing step uses B, only A is
            // removed and returned.
            var listWorkCenterCanDelete = workCenters.Where(w => !_dbContext.RoutingWorkcenters.Any(s => s.WorkCenterId == w.Id)).ToList();
            _dbContext.WorkCenters.RemoveRange(listWorkCenterCanDelete);
            await _dbContext.SaveChangesAsync();
            return listWorkCenterCanDelete;
        }

        public bool CheckExistCode(Guid applicationId, string code)
        {
            return _dbContext.WorkCenters.Where(s => s.Code == code && s.ApplicationId == applicationId).FirstOrDefault() == null ? false : true;
        }

        public bool CheckExistCode(Guid applicationId, string code, Guid id)
        {
            // Excludes the row with the given id, so a work centre being edited does not match its
            // own code.
            return _dbContext.WorkCenters.Where(s => s.Code == code && s.Id != id && s.ApplicationId == applicationId).FirstOrDefault() == null ? false : true;
        }
    }
}
