/*
 * Tests the finance plan repository against a ModuleHost. The tests save plans with their details
 * and look plans up by id, by version and as the latest of a year. They filter details by
 * location, attribute and object group, and break a location's labour costs down by object type.
 * They also build a finance tree from master productions, their bills, work orders and product
 * price histories, and update state, workflow and metadata before deleting. Each test uses its own
 * host, and most plans are dated at the fixed Time.
 */
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.PIM.Entities;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class FinanceTests
    {
        /// <summary>
        /// A fixed date keeps the Year = 2026 lookups matching, whatever day the tests are run.
        /// </summary>
        private static readonly DateTime Time = new(2026, 6, 1);

        private static FinanceModel Plan(int version, DateTime time, params FinanceDetail[] details) =>
            new() { TimeOfFinance = time, Version = version, State = "draft", FinanceDetails = details.ToList() };

        [Fact]
        public async Task Plan_is_saved_with_details_and_found_by_id_by_version_and_as_the_latest_of_its_year()
        {
            using var host = new ModuleHost();
            IFinanceRepository repository() => host.Get<IFinanceRepository>();
            var location = Guid.NewGuid();
            var first = await repository().SaveAsync(host.App, Plan(1, Time, new FinanceDetail { LocationId = location, ObjectGroup = "Tools" }, new FinanceDetail { ObjectGroup = "Masks" }), host.Actor);
            var second = await repository().SaveAsync(host.App, Plan(2, Time, new FinanceDetail { ObjectGroup = "Tools" }), host.Actor);
            // A plan of the previous year with version 7 must not appear in any 2026 result below.
            await repository().SaveAsync(host.App, Plan(7, Time.AddYears(-1)), host.Actor);

            Assert.Equal(2, (await repository().FindAsync(host.App, first.Id)).FinanceDetails.Count);
            // Only the versions of 2026 plans are expected, 1 and 2; version 7 belongs to 2025.
            Assert.Equal(new[] { 1, 2 }, await repository().GetListTreeFinanceVersion(host.App, 2026));
            Assert.Equal(second.Id, (await repository().FindLatestVersiondAsync(host.App, new FinanceQueryModel { Year = 2026 })).Id);
            var version = await repository().FindAsyncWithVersion(host.App, new FinanceQueryModel { Year = 2026, Version = 1, LocationId = location });
            // The location filter keeps only the detail that carries that location and drops the
            // detail with none.
            Assert.Equal((first.Id, location), (version.Id, Assert.Single(version.FinanceDetails).LocationId.Value));
            Assert.Equal(2, (await repository().GetFilterAsync(host.App, new FinanceQueryModel { Year = 2026, TimeOfFinance = Time })).Content.Count);
            Assert.Equal(2, (await repository().GetAllAsync(host.App, new FinanceQueryModel { Year = 2026, TimeOfFinance = Time })).Count());
        }

        [Fact]
        public async Task Version_lookups_filter_details_by_attribute_and_object_group_and_refuse_a_missing_plan()
        {
            using var host = new ModuleHost();
            var attribute = Guid.NewGuid();
            await host.Get<IFinanceRepository>().SaveAsync(host.App, Plan(1, Time,
                new FinanceDetail { AttributeId = attribute, ObjectGroup = "Tools", ObjectName = "Hammer" }, new FinanceDetail { AttributeId = attribute, ObjectGroup = "Masks" }, new FinanceDetail { ObjectGroup = "Tools" }), host.Actor);
            var repository = host.Get<IFinanceRepository>();

            // The attribute filter drops the detail without an attribute, and the group filter
            // drops Masks. "TOOLS" is written in upper case to check that the group is matched
            // without regard to case.
            var version = await repository.FindAsyncWithVersion(host.App, new FinanceQueryModel { Year = 2026, Version = 1, AttributeId = attribute, ObjectGroup = new() { "TOOLS" } });
            Assert.Equal("Hammer", Assert.Single(version.FinanceDetails).ObjectName);
            var latest = await repository.FindLatestVersiondAsync(host.App, new FinanceQueryModel { Year = 2026, ObjectGroup = new() { "masks", "tools" } });
            // With groups masks and tools and no attribute filter, all three details are kept.
            Assert.Equal(3, latest.FinanceDetails.Count);
            // A version, or a year, that has no plan makes these lookups throw an
            // ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => repository.FindAsyncWithVersion(host.App, new FinanceQueryModel { Year = 2026, Version = 2 }));
            await Assert.ThrowsAsync<ArgumentException>(() => repository.FindLatestVersiondAsync(host.App, new FinanceQueryModel { Year = 2025 }));
        }

        [Fact]
        public async Task Labour_breakdown_of_a_location_groups_details_by_object_type_with_totals()
        {
            using var host = new ModuleHost();
            var (location, gloves, boots) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // Every detail built here has BomQty 2, ObjectAttributeValueQty 3, Capacity 0.5 and
            // UnitPrice 10 at the test location; only type, object, name, planned quantity and
            // cost vary.
            FinanceDetail Detail(string type, Guid objectId, string name, decimal planned, decimal cost) => new()
            {
                LocationId = location, ObjectType = type, ObjectId = objectId, ObjectName = name, BomQty = 2,
                ObjectAttributeValueQty = 3, WorkOrderPlanningQty = planned, Capacity = 0.5m, UnitPrice = 10, TotalCost = cost
            };
            var plan = await host.Get<IFinanceRepository>().SaveAsync(host.App, Plan(1, Time,
                Detail("PPE", gloves, "Gloves", 4, 120), Detail("PPE", gloves, "Gloves", 6, 180), Detail("PPE", boots, "Boots", 1, 30), Detail("Food", Guid.NewGuid(), "Milk", 2, 60),
                new FinanceDetail { LocationId = location, AttributeId = Guid.NewGuid(), ObjectType = "PPE", TotalCost = 999 }, new FinanceDetail { LocationId = Guid.NewGuid(), ObjectType = "PPE", TotalCost = 999 }), host.Actor);

            var breakdown = await host.Get<IFinanceRepository>().GetDetailFinanceLaborProtection(host.App, location, plan.Id);

            // Types come back in name order, Food before PPE. The PPE total 330 is 120 + 180 + 30,
            // with neither 999 detail included.
            Assert.Equal(new[] { ("Food", 60m), ("PPE", 330m) }, breakdown.Select(b => (b.ObjectType, b.Total.Value)));
            var ppe = breakdown[1].Children;
            // The two Gloves details are merged into one child, and the children are sorted by
            // name.
            Assert.Equal(new[] { "Boots", "Gloves" }, ppe.Select(c => c.Name));
            // For Gloves, 10 is the sum of planned quantities 4 + 6. 30 equals 2 × 3 × (4 + 6) ×
            // 0.5, and 300 equals 30 × the unit price 10, which is also 120 + 180.
            Assert.Equal((10m, 30m, 300m), (ppe[1].TotalAllocation.Value, ppe[1].TotalQuantityLine.Value, ppe[1].TotalMoney.Value));
        }

        [Fact]
        public async Task Finance_tree_is_built_from_the_master_productions_their_bills_work_orders_and_prices()
        {
            var (gloves, boots) = (Guid.NewGuid(), Guid.NewGuid());
            // Builds a FromDate/ToDate window from five days ago to five days ahead, which covers
            // the current time.
            List<MetadataValue> Valid() => new() { new() { FieldName = "FromDate", FieldValues = DateTime.Now.AddDays(-5).ToString("o") }, new() { FieldName = "ToDate", FieldValues = DateTime.Now.AddDays(5).ToString("o") } };
            using var host = new ModuleHost(
                new ProductPriceHistory { ProductId = gloves, Datetime = DateTime.Now.AddDays(-1), Price = 5, MetadataContentObjs = Valid() },
                new ProductPriceHistory { ProductId = gloves, Datetime = DateTime.Now.AddDays(-2), Price = 99, MetadataContentObjs = new() },
                new ProductPriceHistory { ProductId = boots, Datetime = DateTime.Now.AddDays(-1), Price = 7, MetadataContentObjs = Valid() });
            var (master, location, attribute) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            var cutting = await host.Get<IWorkCenterService>().SaveAsync(host.App, new WorkCenter { Name = "Cutting" }, host.Actor);
            var sewing = await host.Get<IWorkCenterService>().SaveAsync(host.App, new WorkCenter { Name = "Sewing" }, host.Actor);
            // Two routing steps, the first on Cutting and the second on Sewing. The bill's gloves
            // line points at the first step and the boots line at the second, which ties each line
            // to a work centre's work order.
            var routing = await host.Get<IRoutingService>().SaveAsync(host.App, new RoutingModel { RoutingDetails = new() { new() { WorkCenterId = cutting.Id }, new() { WorkCenterId = sewing.Id } } }, host.Actor);
            var steps = (await host.Get<IRoutingService>().FindAsync(host.App, routing.Id)).RoutingDetails;
            var bom = await host.Get<IBomTempService>().SaveAsync(host.App, new BomTempModel
            {
                RoutingId = routing.Id,
                BomTempDetails = new()
                {
                    new() { ObjectId = gloves, ObjectName = "Gloves", ObjectType = "PPE", ObjectGroup = "Hands", Quantity = 2, OperationId = steps[0].Id },
                    new() { ObjectId = boots, ObjectName = "Boots", ObjectType = "PPE", ObjectGroup = "Feet", Quantity = 3, OperationId = steps[1].Id }
                }
            }, host.Actor);
            var production = await host.Get<IProductionService>().CreateAsync(host.App, new Production { ProductionMasterId = master, LocationSrcId = location, BomTempId = bom.Id }, host.Actor);
            // These two productions differ from the first in either master or location, and the
            // tree is expected to take no details from them.
            await host.Get<IProductionService>().CreateAsync(host.App, new Production { ProductionMasterId = Guid.NewGuid(), LocationSrcId = location, BomTempId = bom.Id }, host.Actor);
            await host.Get<IProductionService>().CreateAsync(host.App, new Production { ProductionMasterId = master, LocationSrcId = Guid.NewGuid(), BomTempId = bom.Id }, host.Actor);
            // Work orders exist only for the first production: Cutting plans 10 at capacity 0.5,
            // and Sewing plans 4 at capacity 1.
            await host.Get<IWorkOrderService>().CreateMany(host.App, new()
            {
                new() { ProductionId = production.Id, WorkCenterId = cutting.Id, TotalQtyPlanned = 10, Capacity = 0.5m },
                new() { ProductionId = production.Id, WorkCenterId = sewing.Id, TotalQtyPlanned = 4, Capacity = 1 }
            }, host.Actor);

            var tree = await host.Get<IFinanceRepository>().CreateTreeFinance(host.App, Time, host.Actor,
                new() { new QuantityByRef { ReferenceId = location, ProductAttributeId = attribute, Quantity = 2 } }, master, 3);

            var details = tree.FinanceDetails.OrderBy(d => d.ObjectName).ToList();
            // Each line takes the planned quantity and capacity of its work centre's work order
            // and the price from its windowed history. The totals equal bill quantity × reference
            // quantity 2 × planned × capacity × price: Boots 3 × 2 × 4 × 1 × 7 = 168, and Gloves 2
            // × 2 × 10 × 0.5 × 5 = 100.
            Assert.Equal(new[] { ("Boots", "Feet", 7d, 4m, 1m, 168m), ("Gloves", "Hands", 5d, 10m, 0.5m, 100m) },
                details.Select(d => (d.ObjectName, d.ObjectGroup, d.UnitPrice.Value, d.WorkOrderPlanningQty.Value, d.Capacity.Value, d.TotalCost.Value)));
            // Every detail carries the location, attribute and quantity from the single
            // QuantityByRef that was passed in.
            Assert.All(details, d => Assert.Equal((location, attribute, 2m), (d.LocationId.Value, d.AttributeId.Value, d.ObjectAttributeValueQty.Value)));
            // The plan total 268 is 168 + 100, and the version passed in, 3, is kept.
            Assert.Equal((268m, 3), (tree.TotalCost, tree.Version));
            var found = await host.Get<IFinanceRepository>().FindAsyncWithVersion(host.App, new FinanceQueryModel { Year = 2026, Version = 3 });
            Assert.Equal((tree.Id, 2), (found.Id, found.FinanceDetails.Count));
            // The tree is stored as a 2026 plan, so it is found as version 3 with its two details.
            Assert.Equal(new[] { 3 }, await host.Get<IFinanceRepository>().GetListTreeFinanceVersion(host.App, 2026));
        }

        [Fact]
        public async Task Plan_state_workflow_and_metadata_are_updated_and_plans_deleted()
        {
            using var host = new ModuleHost();
            IFinanceRepository repository() => host.Get<IFinanceRepository>();
            var plan = await repository().SaveAsync(host.App, Plan(1, Time, new FinanceDetail()), host.Actor);
            var approver = Guid.NewGuid();
            var edit = Plan(1, Time, new FinanceDetail());
            edit.Id = plan.Id;
            // The same plan is saved again under another actor to check that the update keeps the
            // creation audit fields.
            await repository().SaveAsync(host.App, edit, approver);

            await repository().UpdateStateFinance(host.App, plan.Id, "approved", host.Actor);
            await repository().UpdateWorkflowAsync(new WorkflowFinaceUpdateModel { DocumentId = plan.Id, WorkflowState = "signed", WorkflowStatus = "done" }, new RequestUser { UserId = approver });
            // A workflow update for a document id that has no plan throws an ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => repository().UpdateWorkflowAsync(new WorkflowFinaceUpdateModel { DocumentId = Guid.NewGuid() }, new RequestUser()));
            // The update carries only the id and new metadata, and the result below expects the
            // state and workflow values set before it to survive.
            await repository().UpdateFinance(host.App, new Finance { Id = plan.Id, MetadataContentObjs = new() { new() { FieldName = "Note", FieldValues = "ok" } } });

            var found = await repository().FindAsync(host.App, plan.Id);
            Assert.Equal(("approved", "signed", "done", "ok"), (found.State, found.WorkflowState, found.WorkflowStatus, found.MetadataContentObjs.Single().FieldValues));
            // The creator and creation date stay those of the first save, not those of the
            // approver's later save.
            Assert.Equal((host.Actor, plan.CreatedOnDate), (found.CreatedByUserId.Value, found.CreatedOnDate));
            // The plan is looked up within an application, so the right id under another
            // application id throws an ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => repository().UpdateStateFinance(Guid.NewGuid(), plan.Id, "approved", host.Actor));

            Assert.True(await repository().DeleteManyAsync(host.App, new[] { plan.Id }));
            // After a successful delete, finding the plan throws an ArgumentException rather than
            // returning null.
            await Assert.ThrowsAsync<ArgumentException>(() => repository().FindAsync(host.App, plan.Id));
        }
    }
}
