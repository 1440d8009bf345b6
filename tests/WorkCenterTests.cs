/*
 * Checks the work-centre service: saving and updating by Id, start and stop times read back as
 * hour-minute text, filtering by active flag, any of several text terms and a sort string,
 * per-application code checks and a not-found error. Deletion skips centres a routing step uses
 * and ids from another application.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class WorkCenterTests
    {
        [Fact]
        public async Task Work_centre_is_saved_found_with_its_times_and_searched()
        {
            using var host = new ModuleHost();
            IWorkCenterService service() => host.Get<IWorkCenterService>();
            var press = await service().SaveAsync(host.App, new WorkCenter
            {
                Code = "WC-PRESS", Name = "Press", IsActive = true, TimeStart = new TimeSpan(7, 30, 0), TimeStop = new TimeSpan(17, 0, 0)
            }, host.Actor);
            await service().SaveAsync(host.App, new WorkCenter { Code = "WC-OVEN", Name = "Oven", IsActive = false }, host.Actor);
            // The update carries the same times and a new name.
            await service().SaveAsync(host.App, new WorkCenter { Id = press.Id, Code = "WC-PRESS", Name = "Big press", IsActive = true, TimeStart = press.TimeStart, TimeStop = press.TimeStop }, host.Actor);

            var found = await service().FindAsync(host.App, press.Id);
            // Times of 7h30 and 17h00 read back as "07:30" and "17:00".
            Assert.Equal(("Big press", "07:30", "17:00"), (found.Name, found.TimeStartString, found.TimeStopString));
            // The inactive oven was saved without times, so TimeStart is null.
            Assert.Null((await service().GetFilterAsync(host.App, new WorkCenterQueryModel { IsActive = false })).Content.Single().TimeStart);

            // "zzz" matches nothing, while "wc-p" matches the press code regardless of case, so
            // one matching term is enough.
            var page = await service().GetFilterAsync(host.App, new WorkCenterQueryModel { ListTextSearch = new() { "zzz", "wc-p" }, Sort = "-name" });
            Assert.Equal(press.Id, Assert.Single(page.Content).Id);
            // The leading space gives an ascending sort on name, as the order "Big press", "Oven"
            // shows.
            var sorted = await service().GetFilterAsync(host.App, new WorkCenterQueryModel { Sort = " name" });
            Assert.Equal(new[] { "Big press", "Oven" }, sorted.Content.Select(w => w.Name));

            Assert.True(service().CheckExistCode(host.App, "WC-OVEN"));
            Assert.False(service().CheckExistCode(host.App, "WC-PRESS", press.Id));
            var missing = await Assert.ThrowsAsync<ArgumentException>(() => service().FindAsync(host.App, Guid.NewGuid()));
            Assert.Equal(IWorkCenterService.Message_NotFound, missing.Message);
        }

        [Fact]
        public async Task Delete_skips_work_centres_that_a_routing_step_uses_and_returns_those_removed()
        {
            using var host = new ModuleHost();
            var service = host.Get<IWorkCenterService>();
            var used = await service.SaveAsync(host.App, new WorkCenter { Code = "U" }, host.Actor);
            var free = await service.SaveAsync(host.App, new WorkCenter { Code = "F" }, host.Actor);
            var otherApplication = await service.SaveAsync(Guid.NewGuid(), new WorkCenter { Code = "O" }, host.Actor);
            await host.Get<IRoutingService>().SaveAsync(host.App, new RoutingModel { Code = "R", RoutingDetails = new() { new() { WorkCenterId = used.Id } } }, host.Actor);

            // The third id belongs to another application, so it is not deleted under host.App.
            var deleted = await service.DeleteManyAsync(host.App, new[] { used.Id, free.Id, otherApplication.Id });

            Assert.Equal(free.Id, Assert.Single(deleted).Id);
            Assert.Equal("U", (await service.FindAsync(host.App, used.Id)).Code);
            // The other application's centre is still found under its own application id.
            Assert.Equal("O", (await service.FindAsync(otherApplication.ApplicationId, otherApplication.Id)).Code);
        }
    }
}
