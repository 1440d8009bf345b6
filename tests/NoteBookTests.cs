/*
 * Checks the notebook service: saving numbers the steps by their position, marks only the last,
 * copies the company to every step and records the creator; text search ignores case. Deleting is
 * refused as a whole when any id is unknown, and reading a deleted notebook throws.
 */
using GALREVAN.SProduction.Business.Interfaces;
using GALREVAN.SProduction.DB;
using GALREVAN.SProduction.Entities;

namespace GALREVAN.SProduction.Business.Tests
{
    public class NoteBookTests
    {
        [Fact]
        public async Task Notebook_is_saved_with_steps_numbered_and_the_last_marked_then_found_and_searched()
        {
            using var host = new ModuleHost();
            INoteBookService service() => host.Get<INoteBookService>();
            var company = Guid.NewGuid();
            // Both steps are given Sequence 5, yet read back as 1 and 2.
            var saved = await service().SaveAsync(host.App, new NoteBookModel
            {
                Code = "NB-01", Name = "Line log", LocationName = "Da Nang", CompanyId = company,
                NoteBookDetails = new() { new() { Sequence = 5 }, new() { Sequence = 5 } }
            }, host.Actor);
            await service().SaveAsync(host.App, new NoteBookModel { Code = "NB-02", Name = "Other", NoteBookDetails = new() }, host.Actor);

            var found = await service().FindAsync(host.App, saved.Id);
            Assert.Equal(new[] { (1, false), (2, true) }, found.NoteBookDetails.Select(s => (s.Sequence, s.IsLast)));
            Assert.All(found.NoteBookDetails, s => Assert.Equal(company, s.CompanyId));
            // Adding a step and saving again moves the last-step mark onto the new third step.
            found.NoteBookDetails.Add(new NoteBookWorkcenter());
            await service().SaveAsync(host.App, found, host.Actor);
            Assert.Equal(new[] { false, false, true }, (await service().FindAsync(host.App, saved.Id)).NoteBookDetails.Select(s => s.IsLast));
            // The creator is read straight from the database context.
            Assert.Equal(host.Actor, host.Get<SProductionDbContext>().NoteBooks.Single(n => n.Id == saved.Id).CreatedByUserId);
            Assert.Equal(saved.Id, Assert.Single((await service().GetFilterAsync(host.App, new NoteBookQueryModel { ListTextSearch = new() { "DA NANG" } })).Content).Id);
        }

        [Fact]
        public async Task Deleting_with_an_unknown_id_is_refused_and_deletes_nothing()
        {
            using var host = new ModuleHost();
            INoteBookService service() => host.Get<INoteBookService>();
            var saved = await service().SaveAsync(host.App, new NoteBookModel { Code = "NB", NoteBookDetails = new() { new() } }, host.Actor);

            // One known and one unknown id: the call throws before deleting anything.
            var refused = await Assert.ThrowsAsync<ArgumentException>(() => service().DeleteManyAsync(host.App, new[] { saved.Id, Guid.NewGuid() }));

            Assert.Equal(INoteBookService.Message_NotFound, refused.Message);
            // The step still exists, so the known notebook was not removed.
            Assert.Single((await service().FindAsync(host.App, saved.Id)).NoteBookDetails);
            Assert.True(await service().DeleteManyAsync(host.App, new[] { saved.Id }));
            // Unlike some other services here, FindAsync throws for a missing notebook instead of
            // returning null.
            await Assert.ThrowsAsync<ArgumentException>(() => service().FindAsync(host.App, saved.Id));
        }
    }
}
