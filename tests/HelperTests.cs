/*
 * Checks three helpers in one pass: sort text gains a sign and a capitalised field name, day-first
 * and ISO-style date text parse while junk or null give null, and spreadsheet cells of any type
 * read back as text.
 */
using NPOI.HSSF.UserModel;

namespace GALREVAN.SProduction.Business.Tests
{
    public class HelperTests
    {
        [Fact]
        public void Sort_input_is_shaped_dates_parse_day_first_and_cells_read_as_text()
        {
            Assert.Equal(("+Name", "-CreatedOnDate", null), (Helper.FormatSortInput(" name"), Helper.FormatSortInput("-createdOnDate"), Helper.FormatSortInput(null)));

            Assert.Equal(new DateTime(2026, 12, 25), Helper.TryParseDateTime("25/12/2026"));
            Assert.Equal(new DateTime(2026, 3, 4), Helper.TryParseDateTime("2026-03-04T10:20:00Z-junk").Value.Date);
            Assert.Null(Helper.TryParseDateTime("not a date"));
            Assert.Null(Helper.TryParseDateTime(null));

            var row = new HSSFWorkbook().CreateSheet().CreateRow(0);
            row.CreateCell(0).SetCellValue("Gloves");
            row.CreateCell(1).SetCellValue(3);
            row.CreateCell(2);
            row.CreateCell(3).SetCellValue(true);
            // Cell 4 was never created, so GetCell returns null and that reads as an empty string;
            // the boolean cell reads as "True".
            Assert.Equal(new[] { "Gloves", "3", "", "True", "" }, new[] { 0, 1, 2, 3, 4 }.Select(i => Helper.ConvertCellValueToString(row.GetCell(i))));
        }
    }
}
