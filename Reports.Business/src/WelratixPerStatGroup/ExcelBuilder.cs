/*
 * Builds an Excel workbook with one worksheet per ReportBuilder, named after its DebtorPriceGroup.
 * Each sheet gets A4 landscape print settings, page headers, two heading rows over 35 columns and
 * one data row per ReportRow, then fixed column widths. The finished package is written to the
 * given file and opened in Excel, or the file's folder is opened if that fails. GenerateExcel and
 * addValueRow share the _currRow cursor: GenerateExcel sets it to the first data row, and each
 * addValueRow call fills that row and moves it down by one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Reports.Business.WelratixPerStatGroup
{
    public class ExcelBuilder : ReportBase
    {
        /// <summary>
        /// Assigned in GenerateExcel and disposed by its using block, so it only holds a usable
        /// package while that method runs.
        /// </summary>
        private ExcelPackage _book;
        private readonly List<ReportBuilder> _reportData;
        /// <summary>
        /// One-based row cursor into the current sheet, reset for every sheet; addValueRow depends
        /// on it being set to 3 before the first data row.
        /// </summary>
        private int _currRow;

        public ExcelBuilder(List<ReportBuilder> reportData)
        {
            _reportData = reportData;
        }

        public void GenerateExcel(string filename)
        {
            // p and _book are the same package; the using disposes it after the file is written.
            using (ExcelPackage p = _book = new ExcelPackage())
            {
                foreach (ReportBuilder b in _reportData)
                {
                    // The sheet is added and then fetched again by the same name, so every
                    // DebtorPriceGroup in _reportData must be distinct; EPPlus rejects a second
                    // sheet with an existing name.
                    _book.Workbook.Worksheets.Add(b.DebtorPriceGroup);
                    ExcelWorksheet sheet = _book.Workbook.Worksheets[b.DebtorPriceGroup];
                    sheet.PrinterSettings.Orientation = eOrientation.Landscape;
                    sheet.PrinterSettings.PaperSize = ePaperSize.A4;
                    sheet.PrinterSettings.LeftMargin = 0.14M;
                    sheet.PrinterSettings.RightMargin = 0.05M;
                    sheet.View.PageLayoutView = true;
                    sheet.Cells.Style.Font.Size = 7;
                    sheet.Cells.Style.Font.Name = "Helvetica";
                    sheet.HeaderFooter.FirstHeader.LeftAlignedText = "Lanmenex";
                    sheet.HeaderFooter.FirstHeader.CenteredText = String.Format("Debitorgruppe {0}. Fra {1:yyyy-MM-dd} til {2:yyyy-MM-dd}", b.DebtorPriceGroup, b.From, b.To);
                    // Even and odd pages share one right-aligned header: today's date plus EPPlus
                    // page-number and page-count codes, which Excel fills in at print time.
                    sheet.HeaderFooter.EvenHeader.RightAlignedText =
                    sheet.HeaderFooter.OddHeader.RightAlignedText = String.Format("{0:dd. MMM yyyy}\r\nPage: {1} / {2}", DateTime.Now, ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);

                    // Columns 4 and 5 are decimal amounts.
                    SetColumnStyleDecimal(4, ref sheet);
                    SetColumnStyleDecimal(5, ref sheet);

                    // Columns 6–19 hold the per-category quantities written by addValueRow, so
                    // they get the integer format.
                    for (int i = 6; i <= 19; i++)
                    {
                        SetColumnStyleInteger(i, ref sheet);
                    }

                    // Columns 20–35 hold the year-to-date block and the per-category amounts, all
                    // given the decimal format.
                    for (int i = 20; i <= 35; i++)
                    {
                        SetColumnStyleDecimal(i, ref sheet);
                    }


                    // Row 1 holds group headings whose merged spans run 1–3, 4–5, 6–7, 8–13,
                    // 14–19, 20–23, 24–29 and 30–35. They cover all 35 columns without gaps, so a
                    // change to a span must keep them contiguous with the row-2 labels.
                    _currRow = 1;
                    CreateHeaderMergeCell(_currRow, 1, 3, "Debitor", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 4, 5, "Total Nt beløb", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 6, 7, "Total antal", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 8, 13, "WELRATIX Shop Antal Enheder", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 14, 19, "EW Øvrige Antal Enheder", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 20, 23, "År til dato", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 24, 29, "WELRATIX Shop Beløb", ref sheet, 11);
                    CreateHeaderMergeCell(_currRow, 30, 35, "EW Øvrige Beløb", ref sheet, 11);

                    // Row 2 labels every column from 1 to 35 in the same order in which
                    // addValueRow writes the fields.
                    _currRow = 2;
                    CreateHeaderCell(_currRow, 1, "Nr", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 2, "Konto", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 3, "Navn", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 4, "WELRATIX Shop", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 5, "EW", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 6, "WELRATIX Shop", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 7, "EW", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 8, "Alu", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 9, "Stål", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 10, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 11, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 12, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 13, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 14, "Alu", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 15, "Stål", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 16, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 17, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 18, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 19, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 20, "WELRATIX Beløb", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 21, "EW Beløb", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 22, "WELRATIX Antal", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 23, "EW Antal", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 24, "Alu", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 25, "Stål", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 26, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 27, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 28, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 29, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 30, "Alu", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 31, "Stål", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 32, "Cobra", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 33, "Dæk", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 34, "Mont.", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    CreateHeaderCell(_currRow, 35, "TPMS", ref sheet, 0, ExcelHorizontalAlignment.Center);
                    // The taller row and wrapped text let the longer labels fit into the narrow
                    // widths set after the data.
                    sheet.Row(_currRow).Height = 32;
                    sheet.Cells[_currRow, 1, _currRow, 35].Style.WrapText = true;

                    // Data starts under the two heading rows. An empty ReportRows list leaves a
                    // sheet with headings only.
                    _currRow = 3;
                    foreach (ReportRow row in b.Report.ReportRows)
                    {
                        addValueRow(row, ref sheet);
                    }

                    sheet.Column(1).Width = 7;
                    sheet.Column(2).Width = 5;
                    sheet.Column(3).Width = 20;
                    sheet.Column(4).Width = 7.5;
                    sheet.Column(5).Width = 7.5;
                    sheet.Column(6).Width = 5;
                    sheet.Column(7).Width = 5;
                    // Columns 8–23 share width 5.4, for example column 8 (first shop quantity)
                    // through column 23 (year-to-date other quantity).
                    for (int i = 8; i <= 23; i++)
                    {
                        sheet.Column(i).Width = 5.4;
                    }
                    for (int i = 24; i <= 35; i++)
                    {
                        sheet.Column(i).Width = 6.5;
                    }
                }
                // The file is written once, after every sheet is built and before the package is
                // disposed. File.WriteAllBytes replaces any existing file at that path.
                File.WriteAllBytes(filename, _book.GetAsByteArray());
            }
            try
            {
                // The path is quoted so that a filename containing spaces reaches Excel as a
                // single argument.
                Process.Start("excel.exe", String.Format("\"{0}\"", filename));
            }
            catch
            {
                // Runs when starting Excel throws, for example when excel.exe cannot be found; it
                // opens the folder that holds the saved file instead.
                Process.Start("explorer.exe", String.Format("\"{0}\"", Path.GetDirectoryName(filename)));
            }
        }


        /// <summary>
        /// Writes one ReportRow across columns 1–35 at _currRow, then advances the cursor so the
        /// next call writes the row below. Columns 1–3 hold debtor data, 4–7 totals, 8–19
        /// quantities per category, 20–23 year-to-date values and 24–35 amounts per category.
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
            sheet.Cells[_currRow, 24].Value = row.WelratixAmountAlloyRim;
            sheet.Cells[_currRow, 25].Value = row.WelratixAmountSteelRim;
            sheet.Cells[_currRow, 26].Value = row.WelratixAmountCobra;
            sheet.Cells[_currRow, 27].Value = row.WelratixAmountTyre;
            sheet.Cells[_currRow, 28].Value = row.WelratixAmountMountings;
            sheet.Cells[_currRow, 29].Value = row.WelratixAmountTPMS;
            sheet.Cells[_currRow, 30].Value = row.OtherAmountAlloyRim;
            sheet.Cells[_currRow, 31].Value = row.OtherAmountSteelRim;
            sheet.Cells[_currRow, 32].Value = row.OtherAmountCobra;
            sheet.Cells[_currRow, 33].Value = row.OtherAmountTyre;
            sheet.Cells[_currRow, 34].Value = row.OtherAmountMountings;
            sheet.Cells[_currRow, 35].Value = row.OtherAmountTPMS;
            _currRow++;
        }
    }
}
