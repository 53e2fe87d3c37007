/*
 * Writes one worksheet per ReportBuilder entry into a new Excel workbook, saves it to the given
 * file and then tries to open it. Each sheet gets landscape A4 print settings, page headers, two
 * header rows, one value row per report row and fixed column widths. The row cursor _currRow is
 * shared between GenerateExcel and addValueRow, and it is reset to 1 at the start of each sheet.
 */
using System;
using System.Collections.Generic;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Reports.Business.DebtorPriceGroupReport
{
    public class ExcelBuilder : ReportBase
    {
        private ExcelPackage _book;
        private readonly List<ReportBuilder> _reportData;
        /// <summary>
        /// This is the next sheet row to write; addValueRow writes there and then advances it by
        /// one.
        /// </summary>
        private int _currRow;

        public ExcelBuilder(List<ReportBuilder> reportData)
        {
            _reportData = reportData;
        }

        public void GenerateExcel(string filename)
        {
            using (var pck = _book = new ExcelPackage())
            {
                foreach (var reportRow in _reportData)
                {
                    // The sheet is named after the price group and is fetched back by that same
                    // name for styling.
                    _book.Workbook.Worksheets.Add(reportRow.DebtorPriceGroup);

                    var sheet = _book.Workbook.Worksheets[reportRow.DebtorPriceGroup];

                    sheet.PrinterSettings.Orientation = eOrientation.Landscape;
                    sheet.PrinterSettings.PaperSize = ePaperSize.A4;
                    sheet.PrinterSettings.LeftMargin = 0.14m;
                    sheet.PrinterSettings.RightMargin = 0.14m;

                    sheet.View.PageLayoutView = true;

                    sheet.Cells.Style.Font.Size = 7;
                    sheet.Cells.Style.Font.Name = "Helvetica";

                    sheet.HeaderFooter.FirstHeader.LeftAlignedText = "Contoso Rims";

                    sheet.HeaderFooter.FirstHeader.CenteredText =
                        $"Debitorgruppe {reportRow.DebtorPriceGroup}. Fra {reportRow.From:yyyy-MM-dd} til {reportRow.To:yyyy-MM-dd}";

                    // Only the first page's header carries the group and the period. Later pages
                    // get the print date plus the page-number and page-count fields on the right.
                    sheet.HeaderFooter.EvenHeader.RightAlignedText = sheet.HeaderFooter.OddHeader.RightAlignedText =
                        $"{DateTime.Now:dd. MMM yyyy}\r\nPage: {ExcelHeaderFooter.PageNumber} / {ExcelHeaderFooter.NumberOfPages}"; //Even/Odd. because 2 pages are printed. (The first page is ignored)

                    // Columns 3 and 4 (quantity total and net amount) get the decimal style, and
                    // columns 5 to 10 (counts per item type) get the integer style.
                    SetColumnStyleDecimal(3, ref sheet);
                    SetColumnStyleDecimal(4, ref sheet);

                    for (var i = 5; i <= 10; i++) //Qty cols
                    {
                        SetColumnStyleInteger(i, ref sheet);
                    }

                    // Row 1 holds three merged group headers over columns 1-2, 3-4 and 5-10, and
                    // row 2 holds the column headers. Value rows start at row 3.
                    _currRow = 1; //Row header
                    CreateHeaderMergeCell(_currRow, 1, 2, "Debitor", ref sheet);
                    CreateHeaderMergeCell(_currRow, 3, 4, "Totaler", ref sheet);
                    CreateHeaderMergeCell(_currRow, 5, 10, "Antal Enheder", ref sheet);
                    _currRow += 1;

                    CreateHeaderCell(_currRow, 1, "Nr", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 2, "Navn", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 3, "Antal", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 4, "Beløb Nt", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 5, "Alu", ref sheet);
                    CreateHeaderCell(_currRow, 6, "Stål", ref sheet);
                    CreateHeaderCell(_currRow, 7, "Cobra", ref sheet);
                    CreateHeaderCell(_currRow, 8, "Dæk", ref sheet);
                    CreateHeaderCell(_currRow, 9, "Mont.", ref sheet);
                    CreateHeaderCell(_currRow, 10, "TPMS", ref sheet);
                    sheet.Row(_currRow).Height = 32;
                    // Wrapping is turned on only for columns 1 to 7 of the second header row,
                    // whose height is fixed at 32.
                    sheet.Cells[_currRow, 1, _currRow, 7].Style.WrapText = true;
                    _currRow += 1;

                    //Generate value rows
                    foreach (var row in reportRow.Report.ReportRows)
                    {
                        addValueRow(row, ref sheet);
                    }

                    // Widths are set after the values are written, and they are fixed numbers, not
                    // fitted to the content.
                    sheet.Column(1).Width = 10;
                    sheet.Column(2).Width = 24;
                    sheet.Column(3).Width = 8.75;
                    sheet.Column(4).Width = 9.9;
                    for (var i = 5; i <= 10; i++)
                    {
                        sheet.Column(i).Width = 6;
                    }
                }

                // The bytes are taken and written while the package is still inside its using
                // block, before it is disposed.
                System.IO.File.WriteAllBytes(filename, _book.GetAsByteArray());
            }

            // If starting Excel throws for any reason, the folder holding the file is opened in
            // Explorer instead.
            try
            {
                System.Diagnostics.Process.Start("excel.exe", $"\"{filename}\""); //Open in excel
            }
            catch
            {
                System.Diagnostics.Process.Start("explorer.exe",
                    $"\"{System.IO.Path.GetDirectoryName(filename)}\""); //Open in explorer
            }
        }

        /// <summary>
        /// Writes the ten values of one report row into columns 1 to 10 at _currRow, then moves the
        /// cursor down one row. The column order must match the header row.
        /// </summary>
        private void addValueRow(ReportRow row, ref ExcelWorksheet sheet)
        {
            sheet.Cells[_currRow, 1].Value = row.DebtorNo;
            sheet.Cells[_currRow, 2].Value = row.DebtorName;
            sheet.Cells[_currRow, 3].Value = row.QtyTotal;
            sheet.Cells[_currRow, 4].Value = row.Amount;
            sheet.Cells[_currRow, 5].Value = row.QtyAlloyRim;
            sheet.Cells[_currRow, 6].Value = row.QtySteelRim;
            sheet.Cells[_currRow, 7].Value = row.QtyCobra;
            sheet.Cells[_currRow, 8].Value = row.QtyTyre;
            sheet.Cells[_currRow, 9].Value = row.QtyMountings;
            sheet.Cells[_currRow, 10].Value = row.QtyTPMS;

            _currRow += 1;
        }
    }
}
