/*
 * Checks the work-order service and the work-order planning service. CreateMany links each order
 * to the one before it, deleting by production id removes that production's orders, saving an
 * existing order merges only the fields given while UpdateMany writes every field, and plannings
 * are saved singly or in batches and paged under their work orders.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class WorkOrderTests
    {
        [Fact]
        public async Task Work_orders_are_created_as_a_chain_listed_by_production_found_and_deleted()
        {
            using var host = new ModuleHost();
            IWorkOrderService service() => host.Get<IWorkOrderService>();
            var (production, other) = (Guid.NewGuid(), Guid.NewGuid());
            // Three orders for one production and one for another.
            var chain = await service().CreateMany(host.App, new() { new() { ProductionId = production, Name = "Cut" }, new() { ProductionId = production, Name = "Sew" }, new() { ProductionId = production, Name = "Pack" } }, host.Actor);
            await service().CreateMany(host.App, new() { new() { ProductionId = other } }, host.Actor);

            // CreateMany links the orders in list order: the first has no NextWorkOrderId and each
            // later one holds the id of the order before it.
            Assert.Equal(new Guid?[] { null, chain[0].Id, chain[1].Id }, chain.Select(w => w.NextWorkOrderId));
            var listed = await service().ListAllAsync(host.App, new WorkOrderQueryModel { ProductionId = production });
            Assert.Equal(chain.Select(w => w.Id).OrderBy(i => i), listed.Select(w => w.Id).OrderBy(i => i));
            // Filtering by a list of ids returns just that order.
            Assert.Equal("Sew", Assert.Single((await service().GetFilterAsync(host.App, new WorkOrderQueryModel { ListId = new() { chain[1].Id } })).Content).Name);

            // This overload takes a production id and removes each of its orders.
            Assert.True(await service().DeleteManyAsync(host.App, production));
            Assert.Null(await service().FindAsync(host.App, chain[0].Id));
            // Only the other production's order is left.
            Assert.Single(await service().ListAllAsync(host.App, new WorkOrderQueryModel()));
        }

        [Fact]
        public async Task Saving_an_existing_work_order_merges_only_its_given_fields_and_update_many_writes_all()
        {
            using var host = new ModuleHost();
            IWorkOrderService service() => host.Get<IWorkOrderService>();
            var workCenter = Guid.NewGuid();
            var saved = await service().SaveAsync(host.App, new WorkOrder
            {
                Name = "Weld", WorkCenterId = workCenter, State = "ready", Capacity = 4, Description = "frame",
                MetadataContentObjs = new() { new MetadataValue { FieldName = "Line", FieldValues = "A" } }
            }, host.Actor);

            // A blank Name and null work centre, capacity and description are not written; only
            // State and TotalQtyPlanned change.
            await service().SaveAsync(host.App, new WorkOrder { Id = saved.Id, Name = " ", State = "progress", TotalQtyPlanned = 12 }, host.Actor);

            var merged = await service().FindAsync(host.App, saved.Id);
            Assert.Equal(("Weld", workCenter, "progress", 4m, 12m, "frame"), (merged.Name, merged.WorkCenterId, merged.State, merged.Capacity.Value, merged.TotalQtyPlanned.Value, merged.Description));
            // Metadata saved with the first call survives the merge.
            Assert.Equal("A", merged.MetadataContentObjs.Single().FieldValues);

            merged.State = "done";
            merged.Capacity = null;
            // UpdateMany writes the whole entity, so the null capacity clears the stored value.
            await service().UpdateMany(host.App, new() { merged }, host.Actor);
            var updated = await service().FindAsync(host.App, saved.Id);
            Assert.Equal(("done", (decimal?)null), (updated.State, updated.Capacity));

            Assert.True(await service().DeleteManyAsync(host.App, new[] { saved.Id }));
            Assert.Null(await service().FindAsync(host.App, saved.Id));
        }

        [Fact]
        public async Task Plannings_are_saved_and_work_orders_of_a_production_are_paged_with_their_plannings()
        {
            using var host = new ModuleHost();
            IWorkOrderPlanningService service() => host.Get<IWorkOrderPlanningService>();
            var production = Guid.NewGuid();
            // Two orders for this production and one for another, which the paged read must leave
            // out.
            var orders = await host.Get<IWorkOrderService>().CreateMany(host.App, new() { new() { ProductionId = production }, new() { ProductionId = production } }, host.Actor);
            await host.Get<IWorkOrderService>().CreateMany(host.App, new() { new() { ProductionId = Guid.NewGuid() } }, host.Actor);

            // Two plannings are made for the first order in one call.
            var many = (await service().SaveManyAsync(host.App, new() { new() { WorkOrderId = orders[0].Id }, new() { WorkOrderId = orders[0].Id } }, host.Actor)).ToList();
            var single = await service().SaveAsync(host.App, new WorkOrderPlanning { WorkOrderId = orders[0].Id }, host.Actor);
            // Saving with an existing Id moves that planning to the second order.
            await service().SaveAsync(host.App, new WorkOrderPlanning { Id = single.Id, WorkOrderId = orders[1].Id }, host.Actor);

            var page = await service().GetWorkOrderPlaning(host.App, new WorkOrderPlanningQueryModel { ProductionId = production });
            // The first order has two plannings and the second has one, the moved planning.
            Assert.Equal(new[] { 2, 1 }, orders.Select(o => page.Content.Single(c => c.Id == o.Id).PlanningDetails.Count));
            // Only this production's two orders are counted, fitting on one page.
            Assert.Equal((2, 1), (page.TotalRecords, page.TotalPages));
            var moved = await service().FindAsync(host.App, single.Id);
            // The moved planning keeps its creator.
            Assert.Equal((orders[1].Id, host.Actor), (moved.WorkOrderId, moved.CreatedByUserId.Value));
            // The id-list filter counts the two listed plannings.
            Assert.Equal(2, (await service().GetFilterAsync(host.App, new WorkOrderPlanningQueryModel { ListId = new() { many[0].Id, single.Id } })).NumberOfRecords);

            Assert.True(await service().DeleteManyAsync(host.App, new[] { many[0].Id }));
            Assert.Null(await service().FindAsync(host.App, many[0].Id));
        }
    }
}
