/*
 * Exercises the labor-protection bill service, which stores a header with product lines, and the
 * allocation, allocation-detail and allocation-planning services beside it. Every test starts its
 * own ModuleHost, so each runs on an empty SQLite file and scopes its rows by host.App, with
 * host.Actor as the acting user. Most tests resolve the service again for each call through a
 * local function.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.Business.Models;
using GALREVAN.SProduction.Business.Services;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class LaborProtectionTests
    {
        [Fact]
        public async Task Bills_get_the_next_code_and_an_update_with_their_own_lines_keeps_code_and_lines()
        {
            using var host = new ModuleHost();
            var (gloves, boots) = (Guid.NewGuid(), Guid.NewGuid());
            // SaveAsync takes the application, the header, its lines (null is accepted, as the
            // next call shows) and the acting user, and returns the saved header with its
            // generated code.
            var first = await host.Get<IBomLaborProtectionService>().SaveAsync(host.App, new BomLaborProtection { Name = "Welders", FromDate = new DateTime(2026, 1, 1) },
                new() { new() { ObjectId = gloves }, new() { ObjectId = boots } }, host.Actor);
            var second = await host.Get<IBomLaborProtectionService>().SaveAsync(host.App, new BomLaborProtection { Name = "Painters" }, null, host.Actor);
            // Codes come from the sequence, so the second bill's code follows the first's.
            Assert.Equal(("BHLĐ/001", "BHLĐ/002"), (first.Code, second.Code));

            var service = host.Get<IBomLaborProtectionService>();
            var found = await service.FindAsync(first.Id);
            // The update carries the header's Id but no Code, and passes back the lines read by
            // FindAsync with their own ids, so those lines are kept rather than replaced.
            await service.SaveAsync(host.App, new BomLaborProtection { Id = first.Id, Name = "Welders 2026", FromDate = new DateTime(2026, 2, 1) }, found.Details, host.Actor);

            var updated = await host.Get<IBomLaborProtectionService>().FindAsync(first.Id);
            Assert.Equal(("Welders 2026", "BHLĐ/001"), (updated.Header.Name, updated.Header.Code));
            // Line ids are compared sorted because the order FindAsync returns them in is not
            // asserted.
            Assert.Equal(found.Details.Select(d => d.Id).OrderBy(i => i), updated.Details.Select(d => d.Id).OrderBy(i => i));
            // Text search ignores case: "welders" matches the renamed header, and the Painters
            // bill does not match.
            var page = await host.Get<IBomLaborProtectionService>().GetFilterAsync(host.App, new BomlaborProtectionRequestModel { ListTextSearch = new() { "welders" } });
            Assert.Equal(first.Id, Assert.Single(page.Content).Id);
        }

        [Fact]
        public async Task Bill_in_force_is_the_latest_started_in_the_year_else_the_latest_started_before()
        {
            using var host = new ModuleHost();
            IBomLaborProtectionService service() => host.Get<IBomLaborProtectionService>();
            // Dates are built from the current year so the in-force rules hold whenever the test
            // runs.
            var year = DateTime.Now.Year;
            // Both this bill and the next start in year − 2; this one starts later in that year,
            // so it is the one chosen at the first lookup.
            var inYear = await service().SaveAsync(host.App, new BomLaborProtection { EmployeeTypeCode = "WELDER", FromDate = new DateTime(year - 2, 3, 1) }, null, host.Actor);
            await service().SaveAsync(host.App, new BomLaborProtection { EmployeeTypeCode = "WELDER", FromDate = new DateTime(year - 2, 2, 1) }, null, host.Actor);
            var latest = await service().SaveAsync(host.App, new BomLaborProtection { EmployeeTypeCode = "WELDER", FromDate = new DateTime(year - 1, 6, 1) },
                new() { new() { ObjectId = Guid.NewGuid() } }, host.Actor);
            // A bill starting three days ahead; the fallback lookup below passes it over.
            await service().SaveAsync(host.App, new BomLaborProtection { EmployeeTypeCode = "WELDER", FromDate = DateTime.Now.AddDays(3) }, null, host.Actor);

            // Year = year − 2 has two bills starting in it, and the later start wins.
            Assert.Equal(inYear.Id, (await service().FindWithParamsAsync(new BomlaborProtectionRequestModel { EmployeeTypeCode = "WELDER", Year = year - 2 }, host.App)).Header.Id);
            // No bill starts in year + 1, so the lookup falls back to the bill from year − 1,
            // returned with its single line, rather than the one dated three days ahead.
            var fallback = await service().FindWithParamsAsync(new BomlaborProtectionRequestModel { EmployeeTypeCode = "WELDER", Year = year + 1 }, host.App);
            Assert.Equal((latest.Id, 1), (fallback.Header.Id, fallback.Details.Count));
            // An employee type with no bill gives null rather than an empty result.
            Assert.Null(await service().FindWithParamsAsync(new BomlaborProtectionRequestModel { EmployeeTypeCode = "PAINTER", Year = year }, host.App));
        }

        [Fact]
        public async Task Delete_skips_bills_an_allocation_detail_uses_and_products_on_their_lines_are_related()
        {
            using var host = new ModuleHost();
            IBomLaborProtectionService service() => host.Get<IBomLaborProtectionService>();
            var mask = Guid.NewGuid();
            var used = await service().SaveAsync(host.App, new BomLaborProtection { Name = "Used" }, new() { new() { ObjectId = mask } }, host.Actor);
            var free = await service().SaveAsync(host.App, new BomLaborProtection { Name = "Free" }, new() { new() { ObjectId = Guid.NewGuid() } }, host.Actor);
            // An allocation detail pointing at the first bill is what blocks its deletion.
            await host.Get<ILaborProtectionAllocationDetailServices>().SaveAsync(host.App, new LaborProtectionAllocationDetail { BomLaborProtectionId = used.Id }, host.Actor);

            // The list mixes a used bill, an unknown id and a free bill; the unknown id is skipped
            // without an error.
            var deleted = await service().DeleteManyAsync(new[] { used.Id, Guid.NewGuid(), free.Id });

            // Only bills actually removed are returned.
            Assert.Equal(free.Id, Assert.Single(deleted).Id);
            // FindAsync on a deleted bill still returns a result, with a null Header.
            Assert.Null((await service().FindAsync(free.Id)).Header);
            Assert.Equal("Used", (await service().FindAsync(used.Id)).Header.Name);
            // The relation check is true when the product sits on a line of a bill in that
            // application, and false under another application id.
            Assert.True(await service().CheckRelationBomlaborProtectionDetail(host.App, mask));
            Assert.False(await service().CheckRelationBomlaborProtectionDetail(Guid.NewGuid(), mask));
        }

        [Fact]
        public async Task Allocations_are_saved_updated_listed_by_state_and_master_and_deleted()
        {
            using var host = new ModuleHost();
            ILaborProtectionAllocationServices service() => host.Get<ILaborProtectionAllocationServices>();
            var (master, crew, freeCrew) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // An allocation is saved, then a second one, then the first is updated by passing its
            // Id.
            var allocation = await service().SaveAsync(host.App, new LaborProtectionAllocation { ProductionMasterId = master, MaintenanceGroupId = crew, State = "draft" }, host.Actor);
            await service().SaveAsync(host.App, new LaborProtectionAllocation { ProductionMasterId = Guid.NewGuid(), State = "approved" }, host.Actor);
            await service().SaveAsync(host.App, new LaborProtectionAllocation { Id = allocation.Id, ProductionMasterId = master, MaintenanceGroupId = crew, State = "approved", LeaderName = "Lan" }, host.Actor);

            var listed = await service().ListAllAsync(host.App, new LaborProtectionAllocationQueryModel { State = "approved", ProductionMasterId = master });
            // The filter needs both state and master to match; the update records the acting user
            // as the last modifier.
            Assert.Equal(("Lan", host.Actor), (Assert.Single(listed).LeaderName, listed[0].LastModifiedByUserId.Value));
            // An empty query lists every allocation of the application.
            Assert.Equal(2, (await service().ListAllAsync(host.App, new LaborProtectionAllocationQueryModel())).Count);
            // Of the given group ids, only those no allocation uses as its MaintenanceGroupId come
            // back.
            Assert.Equal(new[] { freeCrew }, await service().GetListBaseCategoryAvailableDelete(host.App, new() { crew, freeCrew }));

            Assert.True(await service().DeleteManyAsync(host.App, new[] { allocation.Id }));
            // After deletion FindAsync returns null rather than throwing.
            Assert.Null(await service().FindAsync(host.App, allocation.Id));
        }

        [Fact]
        public async Task Allocation_details_are_saved_updated_listed_by_allocation_and_deleted()
        {
            using var host = new ModuleHost();
            ILaborProtectionAllocationDetailServices service() => host.Get<ILaborProtectionAllocationDetailServices>();
            var allocation = Guid.NewGuid();
            var detail = await service().SaveAsync(host.App, new LaborProtectionAllocationDetail { LaborProtectionAllocationId = allocation, ObjectName = "Gloves", AllocationTimes = 1 }, host.Actor);
            await service().SaveAsync(host.App, new LaborProtectionAllocationDetail { LaborProtectionAllocationId = Guid.NewGuid() }, host.Actor);
            // Passing the existing Id updates the row: AllocationTimes goes from 1 to 2 and no
            // second row appears under the allocation.
            await service().SaveAsync(host.App, new LaborProtectionAllocationDetail { Id = detail.Id, LaborProtectionAllocationId = allocation, ObjectName = "Gloves", AllocationTimes = 2 }, host.Actor);

            Assert.Equal(2, Assert.Single(await service().FindByParentIdAsync(host.App, allocation)).AllocationTimes);
            Assert.Equal("Gloves", (await service().FindAsync(host.App, detail.Id)).ObjectName);

            // An unknown id next to a real one does not stop the delete, and the call still
            // returns true.
            Assert.True(await service().DeleteManyAsync(host.App, new[] { detail.Id, Guid.NewGuid() }));
            Assert.Empty(await service().FindByParentIdAsync(host.App, allocation));
        }

        [Fact]
        public async Task Allocation_plannings_are_saved_one_or_many_listed_by_detail_and_deleted_together()
        {
            using var host = new ModuleHost();
            ILaborProtectionAllocationPlanning service() => host.Get<ILaborProtectionAllocationPlanning>();
            var detail = Guid.NewGuid();
            var single = await service().SaveAsync(host.App, new LaborProtectionAllocationPlanning { LaborProtectionAllocationDetailId = detail, Quantity = 1 }, host.Actor);
            // SaveManyAsync mixes an update of the first planning (quantity 1 to 3) with an insert
            // (quantity 2).
            await service().SaveManyAsync(host.App, new() { new() { Id = single.Id, LaborProtectionAllocationDetailId = detail, Quantity = 3 }, new() { LaborProtectionAllocationDetailId = detail, Quantity = 2 } }, host.Actor);

            // Sorted quantities 2 and 3 show the update replaced 1 and added no duplicate.
            Assert.Equal(new decimal?[] { 2, 3 }, (await service().FindByParentIdAsync(host.App, detail)).Select(p => p.Quantity).OrderBy(q => q));

            // Deleting by parent removes every planning of that detail.
            Assert.True(await service().DeleteManyAsyncByParentId(host.App, detail));
            Assert.Empty(await service().FindByParentIdAsync(host.App, detail));
        }
    }
}
