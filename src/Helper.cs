/*
 * Static helpers for request handling and spreadsheet import: normalizing a sort string, parsing
 * date text with a day-first pattern, and turning an NPOI cell into text. None of them keeps
 * state.
 */
using System;
using System.Globalization;
using NPOI.SS.UserModel;
namespace GALREVAN.SProduction.Business
{
    public static class Helper
    {
        /// <summary>
        /// Treats the first character as the direction sign and uppercases the second, so '-name'
        /// becomes '-Name'. When the string starts with a space, which is how '+' reads after URL
        /// decoding, every space becomes '+', so ' name' becomes '+Name'.
        /// </summary>
        public static string FormatSortInput(string sort)
        {
            if (!string.IsNullOrEmpty(sort))
            {
                sort = sort.IndexOf(" ") == 0 ? sort.Replace(" ", "+") : sort;
                string upper = sort[1].ToString().ToUpper();
                sort = sort.Remove(1, 1);
                sort = sort.Insert(1, upper);
            }

            return sort;
        }
        public static DateTime? TryParseDateTime(string dateTimeStr)
        {
            try
            {
                // The vi-vn culture with a dd/MM/yyyy short pattern reads the day before the
                // month.
                CultureInfo culture = new CultureInfo("vi-vn");
                culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";

                // If the first parse fails, only the first ten characters are parsed with the
                // current culture, which drops anything after the tenth character. Text shorter
                // than ten characters makes Substring throw, and the catch turns that into null.
                if (DateTime.TryParse(dateTimeStr, culture.DateTimeFormat, DateTimeStyles.None, out DateTime result))
                    return result;
                else if (!string.IsNullOrEmpty(dateTimeStr) && DateTime.TryParse(dateTimeStr.Substring(0, 10), out DateTime resultAnyCase))
                    return resultAnyCase;
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns cell text by cell type. A formula yields its cached result rather than being
        /// evaluated. Null cells, blanks, errors and any other type give an empty string. Numbers
        /// use double.ToString with the current culture.
        /// </summary>
        public static string ConvertCellValueToString(ICell cell)
        {
            if (cell == null)
                return string.Empty;
            switch (cell.CellType)
            {
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Numeric:
                    return cell.NumericCellValue.ToString();
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Formula:
                    return cell.CachedFormulaResultType switch { CellType.String => cell.StringCellValue, CellType.Numeric => cell.NumericCellValue.ToString(), CellType.Boolean => cell.BooleanCellValue.ToString(), _ => string.Empty };
                case CellType.Blank:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
    }
}
