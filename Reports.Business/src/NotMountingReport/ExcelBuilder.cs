/*
 * Writes the rows of a ReportBuilder's report to one worksheet named "Data", saves it to the given
 * file and then tries to open that file. GenerateExcel sets the print layout, page headers and
 * column styles, writes one header row, and calls addValueRow once per report row. Both methods
 * share _currRow, which marks the next free row. The report must already be built, since only its
 * ReportRows and FilterDate are read.
 */
using System;
using System.Data.SqlClient;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using System.Drawing;
using System.IO;
using System.Diagnostics;

namespace Reports.Business.NotMountingReport
{
    public class ExcelBuilder : ReportBase
    {
		private ExcelPackage _book;
        private readonly ReportBuilder _reportData;

        public ExcelBuilder(ReportBuilder reportData)
        {
            _reportData = reportData;
		}

		/// <summary>
		/// Set to 1 in GenerateExcel before the header, then moved on by each row written.
		/// </summary>
		private int _currRow;
		public void GenerateExcel(string filename)
		{
			// _book and p are the same package, which is disposed when the block ends, so the
			// bytes must be written inside it.
			using (var p = _book = new ExcelPackage())
			{
				// init worksheet
                _book.Workbook.Worksheets.Add("Data");
                var sheet = _book.Workbook.Worksheets["Data"];
                sheet.PrinterSettings.Orientation = eOrientation.Landscape;
				sheet.PrinterSettings.PaperSize = ePaperSize.A4;
				sheet.PrinterSettings.LeftMargin = 0.14M;
				sheet.PrinterSettings.RightMargin = 0.05M;
				sheet.View.PageLayoutView = true;
				sheet.Cells.Style.Font.Size = 7;
				sheet.Cells.Style.Font.Name = "Helvetica";
                sheet.HeaderFooter.FirstHeader.LeftAlignedText = "Lanmenex";
                sheet.HeaderFooter.FirstHeader.CenteredText = "Løssalg. Datointerval: " + _reportData.FilterDate;
                sheet.HeaderFooter.EvenHeader.RightAlignedText = sheet.HeaderFooter.OddHeader.RightAlignedText = string.Format("{0:dd. MMM yyyy}\r\nSide: {1} / {2}", DateTime.Now, ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);
				// setup column styles
                SetColumnStyleDateTime(2, ref sheet);
                SetColumnStyleDecimal(6, ref sheet);

                // Fill with data (and star with a header for the grid)
                _currRow = 1;
                CreateHeaderCell(_currRow, 1, "Bilagsnr", ref sheet, 11, ExcelHorizontalAlignment.Center);
                CreateHeaderCell(_currRow, 2, "Afsendelsesdato", ref sheet, 11, ExcelHorizontalAlignment.Center);
                CreateHeaderCell(_currRow, 3, "Kundenr", ref sheet, 11, ExcelHorizontalAlignment.Center);
                CreateHeaderCell(_currRow, 4, "Vare-nr.", ref sheet, 11, ExcelHorizontalAlignment.Center);
                CreateHeaderCell(_currRow, 5, "Beskrivelse", ref sheet, 11, ExcelHorizontalAlignment.Center);
                CreateHeaderCell(_currRow, 6, "Antal", ref sheet, 11, ExcelHorizontalAlignment.Center);
				_currRow++;

                foreach (var row in _reportData.Report.ReportRows)
                {
					addValueRow(row, ref sheet);
                }

                sheet.Column(1).Width = 10;
                sheet.Column(2).Width = 20; 
                sheet.Column(3).Width = 10; 
                sheet.Column(4).Width = 25;
                sheet.Column(5).Width = 30;
                sheet.Column(6).Width = 10;
                
				File.WriteAllBytes(filename, _book.GetAsByteArray());
			}

			// If excel.exe cannot be started, Explorer opens the file's folder instead.
			try { Process.Start("excel.exe", string.Format("\"{0}\"", filename)); }
			catch
			{
				Process.Start("explorer.exe", string.Format("\"{0}\"", Path.GetDirectoryName(filename)));
			}
		}

        /// <summary>
        /// Cell order must stay in step with the six header cells, and the row counter moves on so
        /// the next call writes below this row.
        /// </summary>
        private void addValueRow(ReportRow row, ref ExcelWorksheet sheet)
        {
            sheet.Cells[_currRow, 1].Value = row.DocumentNo;
            sheet.Cells[_currRow, 2].Value = row.ShipmentDate;
            sheet.Cells[_currRow, 3].Value = row.CustomerNo;
            sheet.Cells[_currRow, 4].Value = row.ItemNo;
            sheet.Cells[_currRow, 5].Value = row.Description;
            sheet.Cells[_currRow, 6].Value = row.Quantity;
            _currRow++;
        }
    }
}
