/*
 * Tests working-day storage through IWorkingTimeService. Three dates are saved and the first is
 * moved, then the test checks the year and start-date filters, lookup by id, kept audit fields and
 * deletion.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class WorkingTimeTests
    {
        [Fact]
        public async Task Working_days_are_filtered_by_year_and_start_date_in_date_order_found_and_deleted()
        {
            using var host = new ModuleHost();
            IWorkingTimeService service() => host.Get<IWorkingTimeService>();
            var days = new[] { new DateTime(2026, 1, 5), new DateTime(2025, 12, 31), new DateTime(2026, 1, 2) };
            var saved = new List<WorkingTime>();
            foreach (var day in days)
            {
                saved.Add(await service().SaveAsync(host.App, new WorkingTime { WorkingDate = day }, host.Actor));
            }
            // Saving again with an existing Id updates that record, moving 5 Jan 2026 to 6 Jan.
            await service().SaveAsync(host.App, new WorkingTime { Id = saved[0].Id, WorkingDate = new DateTime(2026, 1, 6) }, host.Actor);

            // Year 2026 leaves out 31 Dec 2025 and returns 2 Jan before 6 Jan, so results come
            // back in date order, not save order.
            Assert.Equal(new[] { new DateTime(2026, 1, 2), new DateTime(2026, 1, 6) }, (await service().GetFilterAsync(host.App, new WorkingTimeQueryModel { Year = 2026 })).Select(d => d.WorkingDate));
            // A start date of 3 Jan leaves only the moved day.
            Assert.Equal(saved[0].Id, Assert.Single(await service().GetFilterAsync(host.App, new WorkingTimeQueryModel { StartDate = new DateTime(2026, 1, 3) })).Id);
            Assert.Equal(new DateTime(2025, 12, 31), (await service().FindAsync(host.App, saved[1].Id)).WorkingDate);
            var updated = await service().FindAsync(host.App, saved[0].Id);
            // The update keeps the creator and creation date from the first save.
            Assert.Equal((host.Actor, saved[0].CreatedOnDate), (updated.CreatedByUserId.Value, updated.CreatedOnDate));

            Assert.True(await service().DeleteManyAsync(host.App, new[] { saved[1].Id }));
            Assert.Null(await service().FindAsync(host.App, saved[1].Id));
        }
    }
}
