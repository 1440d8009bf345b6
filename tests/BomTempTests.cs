/*
 * Tests the bill-of-materials template service against a ModuleHost that resolves services and the
 * SProductionDbContext for one application id and one actor. The tests save and find bills whose
 * lines are ordered and joined to a routing's work centres, and replace lines on a later save.
 * They search by text and pick the template active for a product in a given year. They also delete
 * templates while skipping any that a production uses. Each test builds and disposes its own host,
 * so no data passes between tests.
 */
using GALREVAN.Framework.Entities.Metadata;
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class BomTempTests
    {
        /// <summary>
        /// The template's ActivateDate metadata holds the given date as yyyy-MM-dd, its code
        /// carries the same date, and it gets one line for each product given.
        /// </summary>
        private static BomTempModel Template(Guid productId, DateTime activateDate, params Guid[] lineProducts) => new()
        {
            Code = "BOM-" + activateDate.ToString("yyyyMMdd"),
            ObjectId = productId,
            MetadataContentObjs = new() { new MetadataValue { FieldName = "ActivateDate", FieldValues = activateDate.ToString("yyyy-MM-dd") } },
            BomTempDetails = lineProducts.Select(p => new BomTempLineModel { ObjectId = p }).ToList()
        };

        [Fact]
        public async Task Bill_is_saved_with_lines_replaced_and_found_with_lines_in_order_and_their_work_centre()
        {
            using var host = new ModuleHost();
            // Resolves the service from the host at each use instead of holding one instance for
            // the whole test.
            IBomTempService service() => host.Get<IBomTempService>();
            var workCenterId = Guid.NewGuid();
            var routing = await host.Get<IRoutingService>().SaveAsync(host.App, new RoutingModel { Code = "R", Name = "Mixing", RoutingDetails = new() { new() { WorkCenterId = workCenterId } } }, host.Actor);
            // The step id is read back through FindAsync so that a bill line can point at a
            // routing step that has been stored.
            var stepId = (await host.Get<IRoutingService>().FindAsync(host.App, routing.Id)).RoutingDetails[0].Id;
            var (flour, salt) = (Guid.NewGuid(), Guid.NewGuid());

            // The lines are given out of order, salt with Order 2 ahead of flour with Order 1, and
            // only the salt line names a routing step.
            var saved = await service().SaveAsync(host.App, new BomTempModel
            {
                Code = "BOM-BREAD", UnitName = "Loaf", RoutingId = routing.Id, RoutingName = routing.Name,
                BomTempDetails = new() { new() { ObjectId = salt, Order = 2, OperationId = stepId }, new() { ObjectId = flour, Order = 1 } }
            }, host.Actor);

            var found = await service().FindAsync(host.App, saved.Id);
            // Expects the lines to come back sorted by Order, flour first, whatever order they
            // were saved in.
            Assert.Equal(new[] { flour, salt }, found.BomTempDetails.Select(l => l.ObjectId));
            // The flour line has no operation, so its work centre is expected to be Guid.Empty;
            // the salt line takes the work centre of the routing step it points at.
            Assert.Equal(new[] { Guid.Empty, workCenterId }, found.BomTempDetails.Select(l => l.WorkCenterId));
            Assert.All(found.BomTempDetails, l => Assert.Equal("Mixing", l.RoutingName));
            // The only field holding "loaf" in any letter case is the unit name "Loaf", so this
            // expects the search to cover UnitName and to ignore case.
            Assert.Equal(saved.Id, Assert.Single((await service().GetFilterAsync(host.App, new BomTempQueryModel { ListTextSearch = new() { "loaf" } })).Content).Id);

            // Saving the bill with a single line is expected to replace the stored lines rather
            // than add to them, leaving only salt.
            found.BomTempDetails = new() { new() { ObjectId = salt } };
            await service().SaveAsync(host.App, found, host.Actor);
            Assert.Equal(salt, Assert.Single((await service().FindAsync(host.App, saved.Id)).BomTempDetails).ObjectId);
            var stored = host.Get<SProductionDbContext>().BomTemps.Single(b => b.Id == saved.Id);
            // After the update the stored row must keep its original creator and creation date.
            Assert.Equal((host.Actor, saved.CreatedOnDate), (stored.CreatedByUserId.Value, stored.CreatedOnDate));
        }

        [Fact]
        public async Task Template_for_a_product_is_the_latest_activated_in_the_year_else_the_latest_activated_before()
        {
            using var host = new ModuleHost();
            var service = host.Get<IBomTempService>();
            var product = Guid.NewGuid();
            // Dates are relative to the current year: two templates in year − 2 (10 January and 5
            // January), one on 1 June of year − 1, and one two days ahead of now.
            var year = DateTime.Now.Year;
            var early = await service.SaveAsync(host.App, Template(product, new DateTime(year - 2, 1, 10)), host.Actor);
            await service.SaveAsync(host.App, Template(product, new DateTime(year - 2, 1, 5)), host.Actor);
            var latest = await service.SaveAsync(host.App, Template(product, new DateTime(year - 1, 6, 1)), host.Actor);
            await service.SaveAsync(host.App, Template(product, DateTime.Now.AddDays(2)), host.Actor);
            var onlyFuture = Guid.NewGuid();
            await service.SaveAsync(host.App, Template(onlyFuture, DateTime.Now.AddDays(2)), host.Actor);

            // For year − 2 the expected template is the one activated on 10 January, the later of
            // that year's two, not 5 January. The field name is passed in lower case here and in
            // mixed case below.
            Assert.Equal(early.Id, (await service.FindAsync(host.App, product, "activatedate", year - 2)).Id);
            // Year + 1 has no template of its own, so the expected fallback is the 1 June template
            // of year − 1; the template dated two days ahead is passed over.
            Assert.Equal(latest.Id, (await service.FindAsync(host.App, product, "ActivateDate", year + 1)).Id);
            // A product whose only template is dated in the future has nothing to return for the
            // current year, and the lookup throws an ArgumentException with the message
            // "BomTempNotFound".
            var missing = await Assert.ThrowsAsync<ArgumentException>(() => service.FindAsync(host.App, onlyFuture, "ActivateDate", year));
            Assert.Equal("BomTempNotFound", missing.Message);
        }

        [Fact]
        public async Task Delete_skips_templates_a_production_uses_and_products_on_lines_are_not_free_to_delete()
        {
            using var host = new ModuleHost();
            IBomTempService service() => host.Get<IBomTempService>();
            // onUsedLine sits on a bill that a production uses, onFreeLine on an unused bill,
            // onBill on a labour protection bill, and unused appears on no line at all.
            var (onUsedLine, onFreeLine, onBill, unused) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            var used = await service().SaveAsync(host.App, Template(Guid.NewGuid(), DateTime.Now, onUsedLine), host.Actor);
            var free = await service().SaveAsync(host.App, Template(Guid.NewGuid(), DateTime.Now, onFreeLine), host.Actor);
            await host.Get<IProductionService>().CreateAsync(host.App, new Production { BomTempId = used.Id }, host.Actor);
            await host.Get<IBomLaborProtectionService>().SaveAsync(host.App, new BomLaborProtection { Name = "Gloves" }, new() { new() { ObjectId = onBill } }, host.Actor);

            var ids = new List<Guid> { onUsedLine, onFreeLine, onBill, unused };
            // Before any delete, a product on any bill line or labour protection line is held
            // back, so only unused is free.
            Assert.Equal(new[] { unused }, await service().GetListProductProductAvailableDelete(host.App, ids));

            var deleted = await service().DeleteManyAsync(host.App, new[] { used.Id, free.Id });

            // Both ids are requested, but the template used by the production is skipped and only
            // the free one is deleted and returned.
            Assert.Equal(free.Id, Assert.Single(deleted).Id);
            // With its bill gone, onFreeLine becomes free; onUsedLine stays held by the surviving
            // bill. The result keeps the order of the ids passed in.
            Assert.Equal(new[] { onFreeLine, unused }, await service().GetListProductProductAvailableDelete(host.App, ids));
            await Assert.ThrowsAsync<ArgumentException>(() => service().FindAsync(host.App, free.Id));
        }
    }
}
