/*
 * Checks the routing service: saving orders steps by their list position and renumbers them from 1
 * with only the last marked, filtering returns routings with their steps, and code checks are per
 * application with an optional id to exclude. Deletion skips routings used by a bill-of-materials
 * template or named in a production's metadata.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class RoutingTests
    {
        [Fact]
        public async Task Routing_is_saved_with_steps_renumbered_then_found_searched_and_its_code_checked()
        {
            using var host = new ModuleHost();
            var service = host.Get<IRoutingService>();
            var workCenters = new[] { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };

            var routing = await service.SaveAsync(host.App, new RoutingModel
            {
                Code = "RT-01",
                Name = "Assembly",
                LocationName = "Hai Phong",
                RoutingDetails = workCenters.Select((w, i) => new RoutingWorkcenter { WorkCenterId = w, Sequence = 9 - i }).ToList()
            }, host.Actor);
            await service.SaveAsync(host.App, new RoutingModel { Code = "RT-02", Name = "Painting", RoutingDetails = new() }, host.Actor);

            var found = await service.FindAsync(host.App, routing.Id);
            Assert.Equal(workCenters, found.RoutingDetails.Select(s => s.WorkCenterId));
            Assert.Equal(new[] { 1, 2, 3 }, found.RoutingDetails.Select(s => s.Sequence));
            Assert.Equal(new[] { false, false, true }, found.RoutingDetails.Select(s => s.IsLast));

            var page = await service.GetFilterAsync(host.App, new RoutingQueryModel { ListTextSearch = new() { "hai phong" } });
            // The filtered routing comes with its three steps loaded.
            Assert.Equal(3, Assert.Single(page.Content).RoutingDetails.Count);
            found.RoutingDetails.Add(new RoutingWorkcenter { WorkCenterId = Guid.NewGuid() });
            await host.Get<IRoutingService>().SaveAsync(host.App, found, host.Actor);
            Assert.Equal(new[] { false, false, false, true }, (await host.Get<IRoutingService>().FindAsync(host.App, routing.Id)).RoutingDetails.Select(s => s.IsLast));
            Assert.Equal(host.Actor, host.Get<SProductionDbContext>().Routings.Single(r => r.Id == routing.Id).CreatedByUserId);

            Assert.True(service.CheckExistCode(host.App, "RT-01"));
            // Passing the routing's own id excludes it, so its code does not count as taken.
            Assert.False(service.CheckExistCode(host.App, "RT-01", routing.Id));
            // Codes are scoped by application.
            Assert.False(service.CheckExistCode(Guid.NewGuid(), "RT-01"));
        }

        [Fact]
        public async Task Delete_skips_routings_used_by_a_bill_of_materials_or_a_production()
        {
            using var host = new ModuleHost();
            var service = host.Get<IRoutingService>();
            var inBom = await service.SaveAsync(host.App, new RoutingModel { Code = "A", RoutingDetails = new() { new() } }, host.Actor);
            var inProduction = await service.SaveAsync(host.App, new RoutingModel { Code = "B", RoutingDetails = new() }, host.Actor);
            var free = await service.SaveAsync(host.App, new RoutingModel { Code = "C", RoutingDetails = new() { new() } }, host.Actor);
            await host.Get<IBomTempService>().SaveAsync(host.App, new BomTempModel { RoutingId = inBom.Id, BomTempDetails = new() }, host.Actor);
            // The production refers to the routing only through a "RoutingId" metadata field
            // holding the id as text, and that is enough to block deletion.
            await host.Get<IProductionService>().CreateAsync(host.App, new Production
            {
                MetadataContentObjs = new() { new() { FieldName = "RoutingId", FieldValues = inProduction.Id.ToString() } }
            }, host.Actor);

            // Only the free routing is removed and returned.
            var deleted = await service.DeleteManyAsync(host.App, new[] { inBom.Id, inProduction.Id, free.Id });

            Assert.Equal(free.Id, Assert.Single(deleted).Id);
            await Assert.ThrowsAsync<ArgumentException>(() => service.FindAsync(host.App, free.Id));
            // The routing kept for the template still has its single step.
            Assert.Single((await service.FindAsync(host.App, inBom.Id)).RoutingDetails);
            // When none of the ids exist, the call throws instead of returning an empty list.
            await Assert.ThrowsAsync<ArgumentException>(() => service.DeleteManyAsync(host.App, new[] { Guid.NewGuid() }));
        }
    }
}
