/*
 * Writes an EPPlus workbook with one worksheet per ReportBuilder, saves it to a file and then
 * tries to open it. For each report it applies print and view settings and column number formats,
 * then writes a two-row header over 23 columns. One data row per ReportRow follows, and column
 * widths are set last. addValueRow and GenerateExcel share the _currRow counter, which
 * GenerateExcel resets for each sheet and addValueRow advances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Reports.Business.JALLATRAReport
{
    public class ExcelBuilder : ReportBase
    {
        // for creating
        private ExcelPackage _book;

        /// <summary>
        /// Holds one entry per worksheet, in the order the sheets are added.
        /// </summary>
        private readonly List<ReportBuilder> _reportData; 

        /// <summary>
        /// holds the current row as we add
        /// </summary>
        private int _currRow = 0;
 
        /// <summary>
        /// Only stores the list reference; nothing is built until GenerateExcel is called.
        /// </summary>
        public ExcelBuilder(List<ReportBuilder> reportData)
        {
            _reportData = reportData;
        }

        public void GenerateExcel(string filename)
        {
            // _book and package are the same package, which is disposed when this block ends, so
            // the file must be written inside it.
            using (var package = _book = new ExcelPackage())
            {
                foreach (var report in _reportData)
                {
                    // The sheet is named after the debtor price group. EPPlus rejects duplicate
                    // worksheet names, so each report needs a distinct group.
                    _book.Workbook.Worksheets.Add(report.DebtorPriceGroup);

                    var sheet = _book.Workbook.Worksheets[report.DebtorPriceGroup];

                    //settings
                    sheet.PrinterSettings.Orientation = eOrientation.Landscape;
                    sheet.PrinterSettings.PaperSize = ePaperSize.A4;
                    sheet.PrinterSettings.LeftMargin = 0.14M;
                    sheet.PrinterSettings.RightMargin = 0.05M;
                    
                    sheet.View.PageLayoutView = true;
                    sheet.Cells.Style.Font.Size = 7;
                    sheet.Cells.Style.Font.Name = "Helvetica";


                    //Set Page Header and Footers  
                    sheet.HeaderFooter.FirstHeader.LeftAlignedText = "Lanmenex";
                    // The centered first-page header shows the group and the date range, with
                    // dates formatted as yyyy-MM-dd.
                    sheet.HeaderFooter.FirstHeader.CenteredText = string.Format("Debitorgruppe {0}. Fra {1:yyyy-MM-dd} til {2:yyyy-MM-dd}", report.DebtorPriceGroup, report.From, report.To);
                    // Odd and even headers get the same right-aligned text: today's date plus page
                    // number and page count codes, which Excel fills in when printing.
                    sheet.HeaderFooter.EvenHeader.RightAlignedText = sheet.HeaderFooter.OddHeader.RightAlignedText = string.Format("{0:dd. MMM yyyy}\r\nPage: {1} / {2}", DateTime.Now, ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);

                    //set decimal only for certains columns
                    SetColumnStyleDecimal(4, ref sheet);
                    SetColumnStyleDecimal(5, ref sheet);
                    // Amounts in columns 4–5 and 20–21 get a decimal style. Quantities in columns
                    // 6–19 and 22–23 get an integer style.
                    for (var i = 6; i <= 19; i++)
                        SetColumnStyleInteger(i, ref sheet);

                    SetColumnStyleDecimal(20, ref sheet);
                    SetColumnStyleDecimal(21, ref sheet);
                    SetColumnStyleInteger(22, ref sheet);
                    SetColumnStyleInteger(23, ref sheet);

                    // The counter is reset here because it still holds the last row of the
                    // previous sheet.
                    _currRow = 1;

                    //description header
                    CreateHeaderMergeCell(_currRow, 1, 3, "Debitor", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 4, 5, "Total Nt beløb", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 6, 7, "Total antal", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 8, 13, "WELRATIX Shop Antal Enheder", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 14, 19, "EW Øvrige Antal Enheder", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 20, 23, "År til dato", ref sheet, 11);
                    // Row 1 holds group captions merged across columns: 1–3 debtor, 4–5 amounts,
                    // 6–7 totals, 8–13 and 14–19 per-type counts, and 20–23 year to date. These
                    // ranges must match the column order in addValueRow.
                    _currRow++;

                    //column header
                    CreateHeaderCell(_currRow, 1, "Nr", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 2, "Konto", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 3, "Navn", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 4, "WELRATIX Shop", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 5, "EW", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 6, "WELRATIX Shop", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 7, "EW", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 8, "Alu", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 9, "Stål", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 10, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 11, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 12, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 13, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 14, "Alu", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 15, "Stål", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 16, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 17, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 18, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 19, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 20, "WELRATIX Beløb", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 21, "EW Beløb", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 22, "WELRATIX Antal", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);
                    CreateHeaderCell(_currRow, 23, "EW Antal", ref sheet, 0, ExcelHorizontalAlignment.CenterContinuous);

                    // The taller row with wrapped text lets multi-word captions fit in the narrow
                    // columns set below.
                    sheet.Row(_currRow).Height = 32;
                    sheet.Cells[_currRow, 1, _currRow, 23].Style.WrapText = true;

                    // Data rows start at row 3.
                    _currRow++;

                    // add each row (also keeps track of which row we're at).
                    foreach (var row in report.Report.ReportRows)
                    {
                        // addValueRow advances _currRow after each row, so rows are written
                        // consecutively.
                        addValueRow(row, ref sheet);
                    }

                    //set columns width
                    sheet.Column(1).Width = 7;
                    sheet.Column(2).Width = 5;
                    sheet.Column(3).Width = 20;
                    sheet.Column(4).Width = 7.5;
                    sheet.Column(5).Width = 7.5;
                    sheet.Column(6).Width = 5;
                    sheet.Column(7).Width = 5;
                    // Columns 8–23 hold per-type counts and year-to-date values, and they all
                    // share one narrow width.
                    for (var i = 8; i <= 23; i++)
                        sheet.Column(i).Width = 5.4;

                }

                // save book
                File.WriteAllBytes(filename, _book.GetAsByteArray());
            }
            // The file is already saved here. If starting Excel throws, for example because it
            // cannot be found, Explorer is opened on the file's folder instead.
            try
            {
                // open excel if possible, show explorer with selected file if not
                System.Diagnostics.Process.Start("excel.exe", string.Format("\"{0}\"", filename));
            }
            catch
            {
                // not found - show explorer
                System.Diagnostics.Process.Start("explorer.exe", string.Format("\"{0}\"", Path.GetDirectoryName(filename)));
            }

        }

        /// <summary>
        /// Writes the row's 23 values in the same column order as the header, then moves _currRow
        /// to the next row.
        /// </summary>
        private void addValueRow(ReportRow row, ref ExcelWorksheet sheet)
        {
            sheet.Cells[_currRow, 1].Value = row.DebtorNo;
            sheet.Cells[_currRow, 2].Value = row.DebtorAccountNo;
            sheet.Cells[_currRow, 3].Value = row.DebtorName;
            sheet.Cells[_currRow, 4].Value = row.WelratixAmount;
            sheet.Cells[_currRow, 5].Value = row.OtherAmount;
            sheet.Cells[_currRow, 6].Value = row.WelratixQtyTotal;
            sheet.Cells[_currRow, 7].Value = row.OtherQtyTotal;
            sheet.Cells[_currRow, 8].Value = row.WelratixQtyAlloyRim;
            sheet.Cells[_currRow, 9].Value = row.WelratixQtySteelRim;
            sheet.Cells[_currRow, 10].Value = row.WelratixQtyCobra;
            sheet.Cells[_currRow, 11].Value = row.WelratixQtyTyre;
            sheet.Cells[_currRow, 12].Value = row.WelratixQtyMountings;
            sheet.Cells[_currRow, 13].Value = row.WelratixQtyTPMS;
            sheet.Cells[_currRow, 14].Value = row.OtherQtyAlloyRim;
            sheet.Cells[_currRow, 15].Value = row.OtherQtySteelRim;
            sheet.Cells[_currRow, 16].Value = row.OtherQtyCobra;
            sheet.Cells[_currRow, 17].Value = row.OtherQtyTyre;
            sheet.Cells[_currRow, 18].Value = row.OtherQtyMountings;
            sheet.Cells[_currRow, 19].Value = row.OtherQtyTPMS;
            sheet.Cells[_currRow, 20].Value = row.YTDWelratixAmount;
            sheet.Cells[_currRow, 21].Value = row.YTDOtherAmount;
            sheet.Cells[_currRow, 22].Value = row.WelratixQtyYTD;
            sheet.Cells[_currRow, 23].Value = row.OtherQtyYTD;

            _currRow++;
        }
    }
}
