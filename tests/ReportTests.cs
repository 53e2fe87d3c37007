/*
 * Runs each report end to end against the shared "database" test collection, so these tests don't
 * run in parallel with other classes in that collection. Each test builds a ReportBuilder, checks
 * its computed rows, then hands the builder to the matching ExcelBuilder. Generate writes the
 * workbook to a temp file and opens it again. Row then finds a sheet row by its first cell and
 * reads numeric columns from it, so the sheet assertions check column positions as well as values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// Each report through its ReportBuilder and then its ExcelBuilder; the written workbook is
    /// read back.
    /// </summary>
    [Collection("database")]
    public class ReportTests
    {
        /// <summary>
        /// The period runs across the turn of the year. That lets the tests tell period totals from
        /// year-to-date totals, which by these assertions count 2026 only.
        /// </summary>
        static readonly DateTime From = new DateTime(2025, 12, 1), To = new DateTime(2026, 1, 31);

        /// <summary>
        /// Writes the workbook to a temp file and reads it back.
        /// </summary>
        internal static ExcelWorkbook Generate(Action<string> generateExcel)
        {
            // A fresh Guid in the name keeps repeated or parallel runs from writing over one
            // another's files.
            var file = Path.Combine(Path.GetTempPath(), $"report-{Guid.NewGuid():N}.xlsx");
            // The builder's GenerateExcel gets only the path and must have written a complete
            // workbook there before it is opened below.
            generateExcel(file);
            // The package is returned still open, so the caller can read the workbook from it.
            var package = new ExcelPackage(new FileInfo(file));
            return package.Workbook;
        }

        /// <summary>
        /// The values of the sheet row whose first cell is key, as decimals from column 4 on.
        /// </summary>
        internal static Func<int, decimal> Row(ExcelWorksheet sheet, string key)
        {
            // Searches only up to the sheet's used range. Single throws when no row, or more than
            // one row, has the key in column 1, so a missing or duplicated row fails the test.
            var row = Enumerable.Range(1, sheet.Dimension.End.Row).Single(r => (string)sheet.Cells[r, 1].Value == key);
            // Convert.ToDecimal turns an empty cell's null into 0, so the 0m entries in the
            // expected arrays also match blank cells.
            return col => Convert.ToDecimal(sheet.Cells[row, col].Value);
        }

        [Fact]
        public void DebtorPriceGroupReport_FoldsDocumentsIntoOneRowPerCustomer()
        {
            // Two groups are built so the test can check that the ExcelBuilder writes one sheet
            // per builder, named after its group, in list order.
            var builders = new List<Business.DebtorPriceGroupReport.ReportBuilder>
            {
                new Business.DebtorPriceGroupReport.ReportBuilder("G1", From, To),
                new Business.DebtorPriceGroupReport.ReportBuilder("G3", From, To),
            };
            var d1 = builders[0].Report.ReportRows.Single(p => p.DebtorNo == "D1");
            // Alloy rims 4 + 2 less the credited 1; the non-TPMS group 5 line is dropped; the BOM
            // line adds 25 to the amount only.
            Assert.Equal((5m, 2m, 4m, 1m, 12m, 995m), (d1.QtyAlloyRim, d1.QtyCobra, d1.QtyTyre, d1.QtyTPMS, d1.QtyTotal, d1.Amount));
            var d2 = builders[0].Report.ReportRows.Single(p => p.DebtorNo == "D2");
            // D2 keeps a row with its name even though its quantities and amount are zero.
            Assert.Equal(("Beta", 0m, 0m), (d2.DebtorName, d2.QtyTotal, d2.Amount));

            var book = Generate(new Business.DebtorPriceGroupReport.ExcelBuilder(builders).GenerateExcel);
            Assert.Equal(new[] { "G1", "G3" }, book.Worksheets.Select(p => p.Name));
            var cells = Row(book.Worksheets["G1"], "D1");
            // Reads columns 3 to 10: total quantity and amount first, then quantities per item
            // type, with 0 for the types D1 never bought.
            Assert.Equal(new[] { 12m, 995m, 5m, 0m, 2m, 4m, 0m, 1m }, Enumerable.Range(3, 8).Select(cells));
        }

        [Fact]
        public void JALLATRAReport_SplitsTransactionType80FromTheRest()
        {
            var builder = new Business.JALLATRAReport.ReportBuilder("G1", From, To);
            var d1 = builder.Report.ReportRows.Single(p => p.DebtorNo == "D1");
            // Transaction type 80 goes to the Welratix amount (820) and everything else to Other
            // (175).
            Assert.Equal(("A-1", 820m, 175m), (d1.DebtorAccountNo, d1.WelratixAmount, d1.OtherAmount));
            // The totals are sums of the per-type figures: Welratix 4 alloy rims + 2 Cobra + 4
            // tyres = 10, Other 1 alloy rim + 1 TPMS = 2.
            Assert.Equal((4m, 2m, 4m, 1m, 1m, 10m, 2m), (d1.WelratixQtyAlloyRim, d1.WelratixQtyCobra, d1.WelratixQtyTyre, d1.OtherQtyAlloyRim, d1.OtherQtyTPMS, d1.WelratixQtyTotal, d1.OtherQtyTotal));
            // Year to date leaves out the invoice of December 2025 and the BOM line.
            Assert.Equal((420m, 150m, 6m, 2m), (d1.YTDWelratixAmount, d1.YTDOtherAmount, d1.WelratixQtyYTD, d1.OtherQtyYTD));
            Assert.Equal("B-2", builder.Report.ReportRows.Single(p => p.DebtorNo == "D2").DebtorAccountNo);
            // From after 2 January: the Cobra invoice of that day leaves the period, not the year.
            var late = new Business.JALLATRAReport.ReportBuilder("G1", new DateTime(2026, 1, 5), To).Report.ReportRows.Single(p => p.DebtorNo == "D1");
            // Moving From past the Cobra invoice drops the Welratix amount from 820 to 300 and the
            // quantity from 10 to 4. The year-to-date figures stay as in the full period.
            Assert.Equal((300m, 0m, 4m, 420m, 150m, 6m, 2m), (late.WelratixAmount, late.WelratixQtyCobra, late.WelratixQtyTotal, late.YTDWelratixAmount, late.YTDOtherAmount, late.WelratixQtyYTD, late.OtherQtyYTD));

            var sheet = Generate(new Business.JALLATRAReport.ExcelBuilder(new List<Business.JALLATRAReport.ReportBuilder> { builder }).GenerateExcel).Worksheets["G1"];
            var cells = Row(sheet, "D1");
            // The account number sits in column 2 of row 3, which the assertion takes to be D1's
            // row.
            Assert.Equal("A-1", sheet.Cells[3, 2].Value);
            Assert.Equal(new[] { 820m, 175m, 10m, 2m, 4m }, new[] { 4, 5, 6, 7, 8 }.Select(cells));
            Assert.Equal(new[] { 420m, 150m, 6m, 2m }, Enumerable.Range(20, 4).Select(cells));
        }

        [Fact]
        public void WelratixPerStatGroup_AddsAmountsPerItemType()
        {
            var builder = new Business.WelratixPerStatGroup.ReportBuilder("G1", From, To);
            var d1 = builder.Report.ReportRows.Single(p => p.DebtorNo == "D1");
            Assert.Equal(("A-1", 820m, 175m, 10m, 2m), (d1.DebtorAccountNo, d1.WelratixAmount, d1.OtherAmount, d1.WelratixQtyTotal, d1.OtherQtyTotal));
            Assert.Equal((400m, 100m, 300m, 50m), (d1.WelratixAmountAlloyRim, d1.OtherAmountAlloyRim, d1.WelratixAmountTyre, d1.OtherAmountTPMS));
            Assert.Equal((420m, 150m, 6m, 2m), (d1.YTDWelratixAmount, d1.YTDOtherAmount, d1.WelratixQtyYTD, d1.OtherQtyYTD));
            // From after 2 January: the Cobra invoice of that day leaves the period, not the year.
            var late = new Business.WelratixPerStatGroup.ReportBuilder("G1", new DateTime(2026, 1, 5), To).Report.ReportRows.Single(p => p.DebtorNo == "D1");
            Assert.Equal((300m, 0m, 4m, 420m, 150m, 6m, 2m), (late.WelratixAmount, late.WelratixAmountCobra, late.WelratixQtyTotal, late.YTDWelratixAmount, late.YTDOtherAmount, late.WelratixQtyYTD, late.OtherQtyYTD));

            var sheet = Generate(new Business.WelratixPerStatGroup.ExcelBuilder(new List<Business.WelratixPerStatGroup.ReportBuilder> { builder }).GenerateExcel).Worksheets["G1"];
            var cells = Row(sheet, "D1");
            // Amounts per item type sit in scattered columns (24, 27, 30, 35), so the columns are
            // listed one by one rather than as a range.
            Assert.Equal(new[] { 400m, 300m, 100m, 50m }, new[] { 24, 27, 30, 35 }.Select(cells));
            Assert.Equal(new[] { 4m, 1m }, new[] { 8, 14 }.Select(cells));
        }

        [Fact]
        public void DebtorPriceGroupReportPerStatGroup_KeepsCampaignLinesApartAndCountsTheWholeYear()
        {
            var builder = new Business.DebtorPriceGroupReportPerStatGroup.ReportBuilder("G1", new DateTime(2026, 1, 5), To);
            var d1 = builder.Report.ReportRows.Single(p => p.DebtorNo == "D1");
            // Campaign lines get their own amount and quantity (25 and 1) and are not added to the
            // Welratix or Other totals.
            Assert.Equal((300m, 150m, 25m, 4m, 2m, 1m), (d1.WelratixAmount, d1.OtherAmount, d1.CampaignAmount, d1.WelratixQtyTotal, d1.OtherQtyTotal, d1.CampaignQtyTotal));
            Assert.Equal((1m, 100m), (d1.OtherQtyAlloyRim, d1.OtherAmountAlloyRim));
            // Year to date takes in the invoice of 2 January, before From.
            Assert.Equal((420m, 150m, 6m, 2m), (d1.YTDWelratixAmount, d1.YTDOtherAmount, d1.WelratixQtyYTD, d1.OtherQtyYTD));

            var sheet = Generate(new Business.DebtorPriceGroupReportPerStatGroup.ExcelBuilder(new List<Business.DebtorPriceGroupReportPerStatGroup.ReportBuilder> { builder }).GenerateExcel).Worksheets["G1"];
            var cells = Row(sheet, "D1");
            Assert.Equal(new[] { 300m, 150m, 25m, 4m, 2m, 1m }, Enumerable.Range(4, 6).Select(cells));
            Assert.Equal(new[] { 420m, 150m, 6m, 2m }, Enumerable.Range(22, 4).Select(cells));
        }

        [Fact]
        public void StockValueReport_ValuesStockByTheNewestPurchases()
        {
            // Built for a year rather than a group and period. The builder yields two reports,
            // split by the age of the stock.
            var builder = new Business.StockValueReport.ReportBuilder(2025);
            // SV1: 6 at 10.00 and 4 of 8 at 15.00; SV2: a 2026 purchase explains 3 of its 5, and
            // its purchase of 1 January 2025 stays off the older sheet; SV3 is covered by a 2026
            // purchase and left out.
            Assert.Equal(new[] { ("SV1", 10m, 120m, 12m, new DateTime(2025, 11, 1)), ("SV2", 2m, 20m, 10m, new DateTime(2025, 1, 1)) },
                builder.ReportOneToTwoYears.ReportRows.OrderBy(p => p.ItemNo).Select(p => (p.ItemNo, p.Stock, p.StockValue, p.PricePerQty, p.PurchaseDate)));
            // Assert.Single fails unless there is exactly one row, and returns that row.
            var older = Assert.Single(builder.ReportTwoYearsOrMore.ReportRows);
            Assert.Equal(("SV4", 3m, 24m), (older.ItemNo, older.Stock, older.StockValue));

            var book = Generate(new Business.StockValueReport.ExcelBuilder(builder).GenerateExcel);
            // Each of the two sheets holds exactly one table.
            Assert.Equal(new[] { 1, 1 }, book.Worksheets.Select(p => p.Tables.Count));
            Assert.Equal(120m, Row(book.Worksheets["Lager ml. 1 og 2 år"], "SV1")(5));
            Assert.Equal(24m, Row(book.Worksheets["Lager > 2 år"], "SV4")(5));
        }
    }
}
