/*
 * Parses the command line, points Connection at a SQLite file through SqliteSqlServerFactory, and
 * runs the one report named by the second argument. The four group reports build one ReportBuilder
 * per comma-separated group over a shared from/to date range and pass them all to one
 * ExcelBuilder. notmounting and stockvalue each write one report to an xlsx file. The last three
 * run a query and print its rows to the console. Connection is set before any builder or query is
 * created, since they all take their connections from it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lds.DataConn;
using Lds.SmartFiltering.ToSQL;
using Reports.Data;
using SqlServerStandIn;

namespace Reports.Example
{
    /// <summary>
    /// Starts one report on a stand-in database: DBFILE REPORT ARGS...
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: DBFILE debtorpricegroup|perstatgroup|jallatra|welratix GROUPS FROM TO OUT.xlsx"
            + " | notmounting OUT.xlsx DATE PRICEGROUP MANUFACTURER ITEMTYPE TYRESIZE ITEMNO DEBTORNO"
            + " | stockvalue LASTYEAR OUT.xlsx | mounting DATEFILTER | creditormounting DATEFILTER | oldstock SOURCENO CUTOFF";

        /// <summary>
        /// Number of arguments each report takes after DBFILE and the report name. Main requires
        /// exactly this count, so surplus arguments are refused as well as missing ones.
        /// </summary>
        static readonly Dictionary<string, int> _argCounts = new Dictionary<string, int>
        {
            ["debtorpricegroup"] = 4, ["perstatgroup"] = 4, ["jallatra"] = 4, ["welratix"] = 4,
            ["notmounting"] = 8, ["stockvalue"] = 2, ["mounting"] = 1, ["creditormounting"] = 1, ["oldstock"] = 2,
        };

        public static int Main(string[] args)
        {
            // The length test comes first so args[1] can be read safely, and an unknown report
            // name fails TryGetValue. For example, "db stockvalue Y out.xlsx" has 4 args and a
            // count of 2, so it passes.
            if (args.Length < 2 || !_argCounts.TryGetValue(args[1], out var count) || args.Length != count + 2)
            {
                Console.Error.WriteLine(Usage);
                // Exit code 2 marks a usage error; a run that gets through the switch returns 0.
                return 2;
            }
            // Once these are set, every later Connection.DB returns a new connection to the SQLite
            // file named by args[0].
            Connection.Factory = SqliteSqlServerFactory.Instance;
            Connection.ConnectionString = "Data Source=" + args[0];

            // a holds only the report's own arguments, so a[0] is the first one after the report
            // name.
            var a = args.Skip(2).ToArray();
            // This split runs for every report, but only the four group reports use it. For the
            // others a[0] is a file name, filter, number or source number, and groups is ignored.
            var groups = a[0].Split(',');
            switch (args[1])
            {
                case "debtorpricegroup":
                    // Every group's builder gets the same two dates. date throws FormatException
                    // on text that is not yyyy-MM-dd.
                    new Business.DebtorPriceGroupReport.ExcelBuilder(groups.Select(g => new Business.DebtorPriceGroupReport.ReportBuilder(g, date(a[1]), date(a[2]))).ToList()).GenerateExcel(a[3]);
                    break;
                case "perstatgroup":
                    new Business.DebtorPriceGroupReportPerStatGroup.ExcelBuilder(groups.Select(g => new Business.DebtorPriceGroupReportPerStatGroup.ReportBuilder(g, date(a[1]), date(a[2]))).ToList()).GenerateExcel(a[3]);
                    break;
                case "jallatra":
                    new Business.JALLATRAReport.ExcelBuilder(groups.Select(g => new Business.JALLATRAReport.ReportBuilder(g, date(a[1]), date(a[2]))).ToList()).GenerateExcel(a[3]);
                    break;
                case "welratix":
                    new Business.WelratixPerStatGroup.ExcelBuilder(groups.Select(g => new Business.WelratixPerStatGroup.ReportBuilder(g, date(a[1]), date(a[2]))).ToList()).GenerateExcel(a[3]);
                    break;
                case "notmounting":
                    // For this report a[0] is the output file, and the next seven filter texts go
                    // to the builder in order.
                    new Business.NotMountingReport.ExcelBuilder(new Business.NotMountingReport.ReportBuilder(a[1], a[2], a[3], a[4], a[5], a[6], a[7])).GenerateExcel(a[0]);
                    break;
                case "stockvalue":
                    // int.Parse throws if the first argument is not a whole number.
                    new Business.StockValueReport.ExcelBuilder(new Business.StockValueReport.ReportBuilder(int.Parse(a[0]))).GenerateExcel(a[1]);
                    break;
                case "mounting":
                    // The template's [[WHERE]] placeholder is replaced by the date condition on
                    // the shipment column.
                    print(MountingReportLine.Query(MountingReportLine.SqlTemplate.Replace("[[WHERE]]", where(a[0], "l.Afsendelsesdato"))));
                    break;
                case "creditormounting":
                    // The purchase and sale queries filter on different columns, so the same
                    // filter text is converted once for each.
                    print(CreditorMountingReportPurchase.Query(CreditorMountingReportPurchase.SqlTemplate.Replace("[[WHERE]]", where(a[0], "h.[Bogføringsdato]"))));
                    print(CreditorMountingReportSale.Query(CreditorMountingReportSale.SqlTemplate.Replace("[[WHERE]]", where(a[0], "h.[Afsendelsesdato]"))));
                    break;
                case "oldstock":
                    // a[0] is the source number passed to the query, and a[1] is the cut-off date.
                    print(OldStockReportLine.Query(a[0], date(a[1])));
                    break;
            }
            return 0;
        }

        static DateTime date(string text) => DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The date filter as a condition, or 1=1 for none, as NotMountingReport does.
        /// </summary>
        static string where(string dateFilter, string field)
        {
            // With "|" as the separator, one argument can hold several dates or ranges, which are
            // ORed together. An empty filter gives an empty string, which becomes 1=1, so the
            // template stays valid SQL and matches every row.
            var condition = FilterToSQLConverter.Convert(dateFilter, field, typeof(DateTime), "|");
            return string.IsNullOrWhiteSpace(condition) ? "1=1" : condition;
        }

        /// <summary>
        /// One line a row: its property values, tab-separated.
        /// </summary>
        static void print<T>(List<T> rows)
        {
            // Each property of T becomes one column, and a null value prints as an empty field
            // between tabs.
            foreach (var row in rows)
                Console.WriteLine(string.Join("\t", typeof(T).GetProperties().Select(p => p.GetValue(row))));
        }
    }
}
