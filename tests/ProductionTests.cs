/*
 * Checks the production service: creation names each production from the sequence, filtering
 * combines state, product, any of several text terms and a start-date range, and completing a
 * production completes its work orders unless it is locked. It also covers edits that keep the
 * creator, lookup by location and master together, metadata updates that skip empty content, and
 * deletion.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class ProductionTests
    {
        [Fact]
        public async Task Productions_are_named_from_the_sequence_and_filtered_by_state_text_product_and_start_date()
        {
            using var host = new ModuleHost();
            IProductionService service() => host.Get<IProductionService>();
            var product = Guid.NewGuid();
            // The given Name is overwritten from the sequence.
            var first = await service().CreateAsync(host.App, new Production { Name = "ignored", State = "draft", ObjectName = "Chair", ObjectId = product, DateStart = new DateTime(2026, 3, 1) }, host.Actor);
            var second = await service().CreateAsync(host.App, new Production { State = "draft", ObjectName = "Table", ObjectId = product, DateStart = new DateTime(2026, 5, 1) }, host.Actor);
            await service().CreateAsync(host.App, new Production { State = "done", ObjectName = "Chair", DateStart = new DateTime(2026, 4, 1) }, host.Actor);

            Assert.Equal(("1", "2"), (first.Name, second.Name));
            // Trace: the first production is a draft of the product but starts before the range;
            // the third matches "chair" but is done and has no product; only the second, a Table
            // draft starting inside the range, passes. A production matches the text terms if any
            // one term matches.
            var query = new Models.ProductionQueryModel
            {
                State = "draft", ObjectId = product, ListTextSearch = new() { "chair", "table" },
                StartDateFrom = new DateTime(2026, 4, 1), StartDateTo = new DateTime(2026, 6, 1)
            };
            Assert.Equal(second.Id, Assert.Single((await service().GetFilterAsync(host.App, query)).Content).Id);
            // Matching ignores case, so "CHAIR" finds the first and third productions.
            Assert.Equal(2, (await service().GetFilterAsync(host.App, new Models.ProductionQueryModel { ListTextSearch = new() { "CHAIR" } })).TotalRecords);
            Assert.Equal("Table", (await service().FindAsync(host.App, second.Id)).ObjectName);
        }

        [Fact]
        public async Task Completing_a_production_completes_its_work_orders_and_a_locked_one_is_refused()
        {
            using var host = new ModuleHost();
            IProductionService service() => host.Get<IProductionService>();
            var production = await service().CreateAsync(host.App, new Production { State = "progress" }, host.Actor);
            var locked = await service().CreateAsync(host.App, new Production { State = "progress", IsLocked = true }, host.Actor);
            // Two work orders belong to the open production and one to the locked one.
            await host.Get<IWorkOrderService>().CreateMany(host.App, new() { new() { ProductionId = production.Id, State = "ready" }, new() { ProductionId = production.Id, State = "progress" }, new() { ProductionId = locked.Id, State = "ready" } }, host.Actor);

            // Completing sets the production's state and turns each of its work orders, ready or
            // in progress, to "completed".
            await service().UpdateStateAsync(host.App, ProductionState.Completed, production.Id, host.Actor);

            Assert.Equal(ProductionState.Completed, (await service().FindAsync(host.App, production.Id)).State);
            var workOrders = await host.Get<IWorkOrderService>().ListAllAsync(host.App, new WorkOrderQueryModel());
            Assert.Equal(new[] { "completed", "completed" }, workOrders.Where(w => w.ProductionId == production.Id).Select(w => w.State));
            // A locked production is refused with the lock message and keeps its state.
            var refused = await Assert.ThrowsAsync<ArgumentException>(() => service().UpdateStateAsync(host.App, ProductionState.Completed, locked.Id, host.Actor));
            Assert.Equal(IProductionService.Message_Lock, refused.Message);
            Assert.Equal("progress", (await service().FindAsync(host.App, locked.Id)).State);
            // The list was read before the refused call, so this shows that completing the other
            // production left the locked one's order ready.
            Assert.Equal("ready", workOrders.Single(w => w.ProductionId == locked.Id).State);
        }

        [Fact]
        public async Task Productions_are_edited_found_by_location_and_master_updated_in_metadata_and_deleted()
        {
            using var host = new ModuleHost();
            IProductionService service() => host.Get<IProductionService>();
            var (location, master) = (Guid.NewGuid(), Guid.NewGuid());
            var production = await service().CreateAsync(host.App, new Production { State = "draft", LocationSrcId = location, ProductionMasterId = master }, host.Actor);
            await service().CreateAsync(host.App, new Production { LocationSrcId = location }, host.Actor);

            // The edit is made under a different user id, yet the creator read below is still the
            // original actor.
            await service().EditAsync(host.App, new Production { Id = production.Id, State = "confirmed", LocationSrcId = location, ProductionMasterId = master }, Guid.NewGuid());
            // The second production shares the location but has no master, so it is not returned.
            var match = Assert.Single(await service().FindByLocationAnProductionMaster(host.App, location, master));
            Assert.Equal(("confirmed", host.Actor), (match.State, match.CreatedByUserId.Value));

            await service().UpdateProduction(host.App, new Production { Id = production.Id, MetadataContent = "[{\"FieldName\":\"Shift\",\"FieldValues\":\"night\"}]" });
            // Empty metadata content leaves the earlier metadata in place, as the next assertion
            // still reads "night".
            await service().UpdateProduction(host.App, new Production { Id = production.Id, MetadataContent = "" });
            Assert.Equal("night", (await service().FindAsync(host.App, production.Id)).MetadataContentObjs.Single().FieldValues);
            // Updating an unknown id throws.
            await Assert.ThrowsAsync<ArgumentException>(() => service().UpdateProduction(host.App, new Production { Id = Guid.NewGuid() }));

            Assert.True(await service().DeleteManyAsync(host.App, new[] { production.Id }));
            // After deletion FindAsync returns null rather than throwing.
            Assert.Null(await service().FindAsync(host.App, production.Id));
        }
    }
}
