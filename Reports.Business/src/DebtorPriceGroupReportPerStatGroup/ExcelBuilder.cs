/*
 * Builds an Excel workbook with one worksheet per ReportBuilder entry, writes it to the given file
 * and then tries to open it. GenerateExcel sets page, header and column formatting for each sheet,
 * writes two header rows, then hands each ReportRow to addValueRow. The field _currRow is the
 * write cursor both methods share: GenerateExcel resets it to 1 for each sheet and moves it past
 * the headers, and addValueRow advances it once per data row, so data always starts on row 3. Each
 * sheet spans 37 columns, and the header groups, column styles and widths use the same column
 * numbers that addValueRow fills.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.IO;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    public class ExcelBuilder : ReportBase
    {
        /// <summary>
        /// Input list with one entry per worksheet, kept as given and read only when GenerateExcel
        /// runs.
        /// </summary>
        private readonly List<ReportBuilder> _reportData;

        /// <summary>
        /// Package being built during GenerateExcel; it is disposed when that method's using block
        /// ends, so it is only usable inside it.
        /// </summary>
        private ExcelPackage _book;

        /// <summary>
        /// Next row to write on the current sheet, shared by GenerateExcel and addValueRow.
        /// </summary>
        private int _currRow;
        public ExcelBuilder(List<ReportBuilder> reportData)
        {
            _reportData = reportData;
        }
        /// <summary>
        /// Writes the workbook to filename, replacing any existing file, and then launches Excel on
        /// it.
        /// </summary>
        public void GenerateExcel(string filename)
        {
            using (ExcelPackage p = _book = new ExcelPackage())
            {
                foreach (ReportBuilder headRow in _reportData)
                {
                    // The sheet is named after the group and fetched back by that name; EPPlus
                    // refuses a second sheet with the same name, so two entries with the same
                    // DebtorPriceGroup make Add throw before anything is written to disk.
                    _book.Workbook.Worksheets.Add(headRow.DebtorPriceGroup);

                    ExcelWorksheet sheet = _book.Workbook.Worksheets[headRow.DebtorPriceGroup];
                    sheet.PrinterSettings.Orientation = eOrientation.Landscape;
                    sheet.PrinterSettings.PaperSize = ePaperSize.A4;
                    sheet.PrinterSettings.LeftMargin = 0.14M;
                    sheet.PrinterSettings.RightMargin = 0.05M;
                    sheet.View.PageLayoutView = false;
                    // Scrolling starts at cell A3, so rows 1 and 2 (the two header rows) stay
                    // visible and no columns are frozen.
                    sheet.View.FreezePanes(3, 1);
                    // Filter buttons sit on the second header row, the one with a label for each
                    // column.
                    sheet.Cells[2, 1, 2, 40].AutoFilter = true;
                    sheet.Cells.Style.Font.Size = 7;
                    sheet.Cells.Style.Font.Name = "Helvetica";
                    sheet.HeaderFooter.FirstHeader.LeftAlignedText = "Lanmenex";
                    // The first-page title carries the group and the report period, with From and
                    // To printed as year-month-day.
                    sheet.HeaderFooter.FirstHeader.CenteredText =
                        string.Format("Debitorgruppe {0}. Fra {1:yyyy-MM-dd} til {2:yyyy-MM-dd}",
                        headRow.DebtorPriceGroup, headRow.From, headRow.To);
                    // Odd and even pages share one right-aligned text: the date the file was
                    // generated, fixed at that moment, then page codes that Excel fills in when
                    // printing, e.g. "Page: 2 / 5".
                    sheet.HeaderFooter.EvenHeader.RightAlignedText = sheet.HeaderFooter.OddHeader.RightAlignedText =
                        string.Format("{0:dd. MMM yyyy}\r\nPage: {1} / {2}", DateTime.Now,
                        ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);

                    // Columns 3–6, 22–23 and 26–37 go through SetColumnStyleDecimal, and 7–21 and
                    // 24–25 go through SetColumnStyleInteger.
                    SetColumnStyleDecimal(3, ref sheet);
                    SetColumnStyleDecimal(4, ref sheet);
                    SetColumnStyleDecimal(5, ref sheet);
                    SetColumnStyleDecimal(6, ref sheet);

                    //Styles for qty-columns
                    for (int i = 7; i <= 21; i++)
                        SetColumnStyleInteger(i, ref sheet);

                    SetColumnStyleDecimal(22, ref sheet);
                    SetColumnStyleDecimal(23, ref sheet);

                    SetColumnStyleInteger(24, ref sheet);
                    SetColumnStyleInteger(25, ref sheet);

                    for (int i = 26; i <= 37; i++)
                        SetColumnStyleDecimal(i, ref sheet);

                    //Create titlerow
                    _currRow = 1;
                    // Row 1 groups the columns under merged titles; the ranges 1–3, 4–6, 7–9,
                    // 10–15, 16–21, 22–25, 26–31 and 32–37 are contiguous and cover all 37
                    // columns, so adding a column means shifting every later range.
                    CreateHeaderMergeCell(_currRow, 1, 3, "Debitor", ref sheet);
                    CreateHeaderMergeCell(_currRow, 4, 6, "Total Nt beløb", ref sheet);
                    CreateHeaderMergeCell(_currRow, 7, 9, "Total antal", ref sheet);
                    CreateHeaderMergeCell(_currRow, 10, 15, "OE Shop Antal Enheder", ref sheet);
                    CreateHeaderMergeCell(_currRow, 16, 21, "EW Øvrige Antal Enheder", ref sheet);
                    CreateHeaderMergeCell(_currRow, 22, 25, "År til dato", ref sheet);
                    CreateHeaderMergeCell(_currRow, 26, 31, "OE Shop Beløb", ref sheet);
                    CreateHeaderMergeCell(_currRow, 32, 37, "EW Øvrige Beløb", ref sheet);

                    _currRow++;
                    // Row 2 labels each column; the six-label block from Alu to TPMS repeats for
                    // columns 10–15, 16–21, 26–31 and 32–37, in the same order as the properties
                    // written by addValueRow.
                    CreateHeaderCell(_currRow, 1, "Nr", ref sheet);
                    CreateHeaderCell(_currRow, 2, "Konto", ref sheet);
                    CreateHeaderCell(_currRow, 3, "Navn", ref sheet);
                    CreateHeaderCell(_currRow, 4, "OE Shop", ref sheet);
                    CreateHeaderCell(_currRow, 5, "EW", ref sheet);
                    CreateHeaderCell(_currRow, 6, "Kampagne", ref sheet);
                    CreateHeaderCell(_currRow, 7, "OE Shop", ref sheet);
                    CreateHeaderCell(_currRow, 8, "EW", ref sheet);
                    CreateHeaderCell(_currRow, 9, "Kampagne", ref sheet);
                    CreateHeaderCell(_currRow, 10, "Alu", ref sheet);
                    CreateHeaderCell(_currRow, 11, "Stål", ref sheet);
                    CreateHeaderCell(_currRow, 12, "Cobra", ref sheet);
                    CreateHeaderCell(_currRow, 13, "Dæk", ref sheet);
                    CreateHeaderCell(_currRow, 14, "Mont.", ref sheet);
                    CreateHeaderCell(_currRow, 15, "TPMS", ref sheet);
                    CreateHeaderCell(_currRow, 16, "Alu", ref sheet);
                    CreateHeaderCell(_currRow, 17, "Stål", ref sheet);
                    CreateHeaderCell(_currRow, 18, "Cobra", ref sheet);
                    CreateHeaderCell(_currRow, 19, "Dæk", ref sheet);
                    CreateHeaderCell(_currRow, 20, "Mont.", ref sheet);
                    CreateHeaderCell(_currRow, 21, "TPMS", ref sheet);
                    CreateHeaderCell(_currRow, 22, "OE Beløb", ref sheet);
                    CreateHeaderCell(_currRow, 23, "EW Beløb", ref sheet);
                    CreateHeaderCell(_currRow, 24, "OE Antal", ref sheet);
                    CreateHeaderCell(_currRow, 25, "EW Antal", ref sheet);
                    CreateHeaderCell(_currRow, 26, "Alu", ref sheet);
                    CreateHeaderCell(_currRow, 27, "Stål", ref sheet);
                    CreateHeaderCell(_currRow, 28, "Cobra", ref sheet);
                    CreateHeaderCell(_currRow, 29, "Dæk", ref sheet);
                    CreateHeaderCell(_currRow, 30, "Mont.", ref sheet);
                    CreateHeaderCell(_currRow, 31, "TPMS", ref sheet);
                    CreateHeaderCell(_currRow, 32, "Alu", ref sheet);
                    CreateHeaderCell(_currRow, 33, "Stål", ref sheet);
                    CreateHeaderCell(_currRow, 34, "Cobra", ref sheet);
                    CreateHeaderCell(_currRow, 35, "Dæk", ref sheet);
                    CreateHeaderCell(_currRow, 36, "Mont.", ref sheet);
                    CreateHeaderCell(_currRow, 37, "TPMS", ref sheet);



                    // A taller row 2 with wrapping lets two-word labels such as "OE Beløb" break
                    // onto a second line inside the narrow columns.
                    sheet.Row(_currRow).Height = 32;
                    sheet.Cells[_currRow, 1, _currRow, 37].Style.WrapText = true;

                    // Moves the cursor to row 3 before the data; for three report rows,
                    // addValueRow writes rows 3, 4 and 5 and leaves _currRow at 6.
                    _currRow++;

                    // An empty ReportRows list gives a sheet with headers only.
                    foreach (ReportRow row in headRow.Report.ReportRows)
                    {
                        addValueRow(row, ref sheet);
                    }


                    // Widths are fixed values set after the data is written, not fitted to the
                    // cell contents.
                    sheet.Column(1).Width = 7;
                    sheet.Column(2).Width = 5;
                    sheet.Column(3).Width = 19;
                    sheet.Column(4).Width = 6.5;
                    sheet.Column(5).Width = 6.5;
                    sheet.Column(6).Width = 6.5;
                    sheet.Column(7).Width = 5;
                    sheet.Column(8).Width = 5;
                    sheet.Column(9).Width = 5;
                    for (int i = 10; i <= 21; i++)
                        sheet.Column(i).Width = 5.4;
                    for (int i = 22; i <= 23; i++)
                        sheet.Column(i).Width = 6.5;
                    for (int i = 24; i <= 37; i++)
                        sheet.Column(i).Width = 6.5;
                }
                // The bytes are saved while the package is still open inside the using block.
                File.WriteAllBytes(filename, _book.GetAsByteArray());
            }
            // Opening the file comes after the save: if starting excel.exe throws, Explorer opens
            // on the file's folder instead, and a failure there is not caught and reaches the
            // caller.
            try
            {
                System.Diagnostics.Process.Start("excel.exe", string.Format("\"{0}\"", filename));
            }
            catch
            {
                System.Diagnostics.Process.Start("explorer.exe", string.Format("\"{0}\"", Path.GetDirectoryName(filename)));
            }

        }

        /// <summary>
        /// Writes one ReportRow across columns 1–37 at _currRow and then advances the cursor, so
        /// the rows appear in the order of the calls.
        /// </summary>
        private void addValueRow(ReportRow row, ref ExcelWorksheet sheet)
        {
            sheet.Cells[_currRow, 1].Value = row.DebtorNo;
            sheet.Cells[_currRow, 2].Value = row.DebtorAccountNo;
            sheet.Cells[_currRow, 3].Value = row.DebtorName;
            // Columns 4–6 hold amounts and 7–9 total quantities for the three groups in the
            // header; 10–21 split quantities and 26–37 split amounts by the same six categories.
            sheet.Cells[_currRow, 4].Value = row.WelratixAmount;
            sheet.Cells[_currRow, 5].Value = row.OtherAmount;
            sheet.Cells[_currRow, 6].Value = row.CampaignAmount;
            sheet.Cells[_currRow, 7].Value = row.WelratixQtyTotal;
            sheet.Cells[_currRow, 8].Value = row.OtherQtyTotal;
            sheet.Cells[_currRow, 9].Value = row.CampaignQtyTotal;
            sheet.Cells[_currRow, 10].Value = row.WelratixQtyAlloyRim;
            sheet.Cells[_currRow, 11].Value = row.WelratixQtySteelRim;
            sheet.Cells[_currRow, 12].Value = row.WelratixQtyCobra;
            sheet.Cells[_currRow, 13].Value = row.WelratixQtyTyre;
            sheet.Cells[_currRow, 14].Value = row.WelratixQtyMountings;
            sheet.Cells[_currRow, 15].Value = row.WelratixQtyTPMS;
            sheet.Cells[_currRow, 16].Value = row.OtherQtyAlloyRim;
            sheet.Cells[_currRow, 17].Value = row.OtherQtySteelRim;
            sheet.Cells[_currRow, 18].Value = row.OtherQtyCobra;
            sheet.Cells[_currRow, 19].Value = row.OtherQtyTyre;
            sheet.Cells[_currRow, 20].Value = row.OtherQtyMountings;
            sheet.Cells[_currRow, 21].Value = row.OtherQtyTPMS;
            sheet.Cells[_currRow, 22].Value = row.YTDWelratixAmount;
            sheet.Cells[_currRow, 23].Value = row.YTDOtherAmount;
            sheet.Cells[_currRow, 24].Value = row.WelratixQtyYTD;
            sheet.Cells[_currRow, 25].Value = row.OtherQtyYTD;
            sheet.Cells[_currRow, 26].Value = row.WelratixAmountAlloyRim;
            sheet.Cells[_currRow, 27].Value = row.WelratixAmountSteelRim;
            sheet.Cells[_currRow, 28].Value = row.WelratixAmountCobra;
            sheet.Cells[_currRow, 29].Value = row.WelratixAmountTyre;
            sheet.Cells[_currRow, 30].Value = row.WelratixAmountMountings;
            sheet.Cells[_currRow, 31].Value = row.WelratixAmountTPMS;
            sheet.Cells[_currRow, 32].Value = row.OtherAmountAlloyRim;
            sheet.Cells[_currRow, 33].Value = row.OtherAmountSteelRim;
            sheet.Cells[_currRow, 34].Value = row.OtherAmountCobra;
            sheet.Cells[_currRow, 35].Value = row.OtherAmountTyre;
            sheet.Cells[_currRow, 36].Value = row.OtherAmountMountings;
            sheet.Cells[_currRow, 37].Value = row.OtherAmountTPMS;


            //Increment row after adding last column
            _currRow++;
        }



    }
}
