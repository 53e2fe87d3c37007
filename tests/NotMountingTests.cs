/*
 * Checks the not-mounting report's rows and its Excel sheet, and the SQL text that
 * FilterToSQLConverter writes for each filter form.
 */
using System;
using System.Linq;
using Lds.SmartFiltering.ToSQL;
using Reports.Business.NotMountingReport;
using Xunit;

namespace Reports.Tests
{
    [Collection("database")]
    public class NotMountingTests
    {
        [Fact]
        public void NotMountingReport_ListsLinesOfInvoicesWithoutMountingWithinTheFilters()
        {
            // The date filter covers March, and the item filter keeps TYRE1 or STEEL1. N1's ALU1
            // line drops out, as do N3 (shipped after March) and M1, which holds a mounting line.
            var builder = new ReportBuilder("2026-03-01..2026-03-31", "", "", "", "", "TYRE1|STEEL1", "");
            Assert.Equal(new[] { ("N1", "TYRE1", 2m), ("N2", "STEEL1", 4m) }, builder.Report.ReportRows.Select(p => (p.DocumentNo, p.ItemNo, p.Quantity)));

            var sheet = ReportTests.Generate(new ExcelBuilder(builder).GenerateExcel).Worksheets["Data"];
            Assert.Contains("2026-03-01..2026-03-31", sheet.HeaderFooter.FirstHeader.CenteredText);
            // Row 3 holds N2's line. Read back from the sheet, the date is an OLE Automation
            // number and the quantity a double.
            Assert.Equal(new object[] { "N2", new DateTime(2026, 3, 31).ToOADate(), "D3", "STEEL1", "Steel rim", 4d }, Enumerable.Range(1, 6).Select(c => sheet.Cells[3, c].Value));
        }

        [Fact]
        public void FilterToSQLConverter_WritesEachFormAsALiteralCondition()
        {
            Assert.Equal("", FilterToSQLConverter.Convert("  ", "f", typeof(string), "|"));
            // Shows both open-ended range forms, and shows that the two bounds of E..F sit
            // unbracketed among the ORs.
            Assert.Equal("(f = 'A' OR f LIKE 'B%' OR f >= 'C' OR f <= 'D' OR f >= 'E' AND f <= 'F')",
                FilterToSQLConverter.Convert("A| B* |C..|..D|E..F", "f", typeof(string), "|"));
            Assert.Equal("(f = 'O''Neil')", FilterToSQLConverter.Convert("O'Neil", "f", typeof(string), "|"));
            // A single date becomes a one-day half-open range. A to-date is written as the next
            // day with <, so the whole last day is kept.
            Assert.Equal("(d >= '2026-02-28' AND d < '2026-03-01' OR d < '2026-04-01')",
                FilterToSQLConverter.Convert("2026-02-28|..2026-03-31", "d", typeof(DateTime), "|"));
            // A month or day without zero padding fails ParseExact.
            Assert.Throws<FormatException>(() => FilterToSQLConverter.Convert("2026-3-1", "d", typeof(DateTime), "|"));
        }
    }
}
