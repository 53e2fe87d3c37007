/*
 * Shared EPPlus helpers that derived report builders call while laying out a worksheet: bold
 * header cells, optionally merged across columns, and whole-column number formats for decimals,
 * integers and dates. The sheet is passed by ref, but only its cells and columns are changed.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Globalization;

namespace Reports.Business
{
	public abstract class ReportBase
	{
		#region Styling
		/// <summary>
		/// A fontSize of 0 or less leaves the sheet's default font size in place.
		/// </summary>
		protected static void CreateHeaderCell(int row, int col, string text, ref ExcelWorksheet sheet, int fontSize = 0, ExcelHorizontalAlignment alignment = ExcelHorizontalAlignment.Center)
		{
			sheet.Cells[row, col].Value = text;
			sheet.Cells[row, col].Style.Font.Bold = true;
			sheet.Cells[row, col].Style.HorizontalAlignment = alignment;
			if (fontSize > 0)
			{
				sheet.Cells[row, col].Style.Font.Size = fontSize;
			}
		}

		protected static void CreateHeaderMergeCell(int row, int colStart, int colEnd, string text, ref ExcelWorksheet sheet, int fontSize = 0)
		{
			CreateHeaderCell(row, colStart, text, ref sheet, fontSize);
			sheet.Cells[row, colStart].Style.Font.Size = fontSize;
			// Text and style go on the first cell only, and the merge then spans colStart to
			// colEnd on the same row.
			sheet.Cells[row, colStart, row, colEnd].Merge = true;
		}
		protected static void SetColumnStyleDecimal(int col, ref ExcelWorksheet sheet)
		{
			sheet.Column(col).Style.Numberformat.Format = null;
			sheet.Column(col).Style.Numberformat.Format = "#,###,##0.00";
		}

		protected static void SetColumnStyleInteger(int col, ref ExcelWorksheet sheet)
		{
			sheet.Column(col).Style.Numberformat.Format = null;
			sheet.Column(col).Style.Numberformat.Format = "0";
		}

		protected void SetColumnStyleDateTime(int col, ref ExcelWorksheet sheet)
		{
			sheet.Column(col).Style.Numberformat.Format = null;
			// The format follows the current culture's short date pattern, so the written format
			// depends on the culture of the machine that generates the report.
			sheet.Column(col).Style.Numberformat.Format = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
		}

		#endregion
	}
}
