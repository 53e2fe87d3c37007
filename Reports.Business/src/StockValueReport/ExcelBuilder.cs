/*
 * Writes the two stock-age reports held by a ReportBuilder into one Excel workbook, one worksheet
 * per report, saves it to the given path and then tries to open it. Each sheet goes through the
 * same three steps in order. setupSheet sets print and format options and writes the header in row
 * 1, addData appends one row per ReportRow, and setupSheetPost sets column widths and turns the
 * filled range into a styled table. The shared _currRow field carries the next free row between
 * these steps, so it is reset before each sheet.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using System.Diagnostics;
using System.IO;

namespace Reports.Business.StockValueReport
{
	public class ExcelBuilder : ReportBase
	{
		private ExcelPackage _book;
		private readonly ReportBuilder _reportData;
		/// <summary>
		/// Next row to write; setupSheet sets it to 2 after the header, and addValueRow advances it
		/// by one per row.
		/// </summary>
		private int _currRow;

		public ExcelBuilder(ReportBuilder reportData)
		{
			_reportData = reportData;
		}

		public void GenerateExcel(string filename)
		{
			using (_book = new ExcelPackage())
			{
				_book.Workbook.Worksheets.Add("Lager ml. 1 og 2 år");
				var oneToTwoYearsSheet = _book.Workbook.Worksheets["Lager ml. 1 og 2 år"];
				_currRow = 0;
				setupSheet(oneToTwoYearsSheet);
				addData(oneToTwoYearsSheet, _reportData.ReportOneToTwoYears);
				setupSheetPost(oneToTwoYearsSheet);

				_book.Workbook.Worksheets.Add("Lager > 2 år");
				var twoYearsOrMoreSheet = _book.Workbook.Worksheets["Lager > 2 år"];
				_currRow = 0;
				setupSheet(twoYearsOrMoreSheet);
				addData(twoYearsOrMoreSheet, _reportData.ReportTwoYearsOrMore);
				setupSheetPost(twoYearsOrMoreSheet);

				// The workbook is saved inside the using block, before the package is disposed.
				File.WriteAllBytes(filename, _book.GetAsByteArray());
			}

			try
			{
				// If launching Excel throws, the containing folder is opened in Explorer instead,
				// and a failure there is not caught.
				Process.Start("excel.exe", $"\"{filename}\"");
			}
			catch
			{
				Process.Start("explorer.exe", $"\"{Path.GetDirectoryName(filename)}\"");
			}
		}

		private void setupSheetPost(ExcelWorksheet sheet)
		{
			sheet.Column(1).Width = 25d;
			sheet.Column(2).Width = 16;
			sheet.Column(3).Width = 11.25;
			sheet.Column(4).Width = 10;
			sheet.Column(5).Width = 10;
			// The table spans columns 1 to 5, from the header row down to the row counter left by
			// addData.
			sheet.Tables.Add(sheet.Cells[1, 1, _currRow, 5], string.Empty).TableStyle = TableStyles.Medium2;

		}

		private void addData(ExcelWorksheet sheet, Report data)
		{
			foreach (var row in data.ReportRows)
			{
				addValueRow(row, ref sheet);
			}

		}

		private void setupSheet(ExcelWorksheet sheet)
		{
			sheet.PrinterSettings.Orientation = eOrientation.Portrait;
			sheet.PrinterSettings.PaperSize = ePaperSize.A4;
			sheet.PrinterSettings.LeftMargin = 0.14M;
			sheet.PrinterSettings.RightMargin = 0.05M;
			sheet.View.PageLayoutView = false;
			sheet.View.PageBreakView = false;
			sheet.Cells.Style.Font.Size = 11;
			sheet.Cells.Style.Font.Name = "Aptos Narrow";

			// Date time
			SetColumnStyleDateTime(2, ref sheet);
			SetColumnStyleDecimal(3, ref sheet);
			SetColumnStyleDecimal(4, ref sheet);
			SetColumnStyleDecimal(5, ref sheet);
			_currRow = 1;
			CreateHeaderCell(_currRow, 1, "Varenr", ref sheet, 0, ExcelHorizontalAlignment.Left);
			CreateHeaderCell(_currRow, 2, "Bogføringsdato", ref sheet, 0, ExcelHorizontalAlignment.Left);
			CreateHeaderCell(_currRow, 3, "Restantal", ref sheet, 0, ExcelHorizontalAlignment.Left);
			CreateHeaderCell(_currRow, 4, "StkPris", ref sheet, 0, ExcelHorizontalAlignment.Left);
			CreateHeaderCell(_currRow, 5, "Værdi", ref sheet, 0, ExcelHorizontalAlignment.Left);
			// Keeps the header row and columns 1 to 4 in view while scrolling.
			sheet.View.FreezePanes(2, 5);
			_currRow++;
		}

		private void addValueRow(ReportRow row, ref ExcelWorksheet sheet)
		{
			sheet.Cells[_currRow, 1].Value = row.ItemNo;
			sheet.Cells[_currRow, 2].Value = row.PurchaseDate;
			sheet.Cells[_currRow, 3].Value = row.Stock;
			sheet.Cells[_currRow, 4].Value = row.PricePerQty;
			sheet.Cells[_currRow, 5].Value = row.StockValue;
			_currRow++;
		}
	}
}
