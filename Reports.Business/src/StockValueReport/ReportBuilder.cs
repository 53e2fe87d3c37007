/*
 * Splits each item's remaining stock into two age brackets for a given year: stock bought within
 * that year, and stock bought before it. For each item, the current stock is reduced by quantities
 * posted after the bracket. What is left is matched against the bracket's purchases from newest to
 * oldest, so remaining stock is assigned to the newest purchases first. Each item's matched
 * purchases are then collapsed into one ReportRow with total quantity, latest date, total value
 * and weighted average price.
 */
using Reports.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reports.Business.StockValueReport
{
	public class ReportBuilder
	{
		public Report ReportOneToTwoYears { get; } = new Report();
		public Report ReportTwoYearsOrMore { get; } = new Report();

		public ReportBuilder(int lastYear)
		{
			// The first bracket covers the whole of lastYear, and the second runs from a fixed
			// start up to one second before that year begins.
			var fromDate = new DateTime(lastYear, 1, 1);
			var inDate = new DateTime(lastYear, 12, 31, 23, 59, 59);
			var twoYearsOrMoreFromDate = new DateTime(2000, 1, 1);

			var oneToTwoYearsData = StockValueDataRow.Load(fromDate);
			var twoYearsOrMoreData = StockValueDataRow.Load(twoYearsOrMoreFromDate);

			ReportOneToTwoYears.ReportRows = buildReportData(oneToTwoYearsData, fromDate, inDate);
			ReportTwoYearsOrMore.ReportRows = buildReportData(twoYearsOrMoreData, twoYearsOrMoreFromDate, fromDate.AddSeconds(-1));
		}

		private List<ReportRow> buildReportData(Dictionary<string, List<StockValueDataRow>> data, DateTime periodStart, DateTime periodEnd)
		{
			var varer = new Dictionary<string, List<StockValueDataRow>>();
			foreach (var itemGroup in data)
			{
				var itemNo = itemGroup.Key;
				// Stock is read from the first row only, so every row of an item is expected to
				// carry the same current stock.
				var restStok = itemGroup.Value[0].Stock;
				var lagerPostedEfter = itemGroup.Value.Where(p => p.PurchaseDate > periodEnd).ToList();
				var antalSolgt = lagerPostedEfter.Sum(p => p.PurchaseQty);
				// If later purchases account for all current stock, none of it dates from this
				// bracket and the item is left out.
				if (antalSolgt >= restStok)
				{
					continue;
				}

				restStok = restStok - antalSolgt;
				// Every loaded row of the item now holds the remainder, because the loaded objects
				// are changed in place.
				itemGroup.Value.ForEach(p => { p.Stock = restStok; });

				var interval = itemGroup.Value.Where(p => p.PurchaseDate >= periodStart && p.PurchaseDate <= periodEnd).OrderByDescending(p => p.PurchaseDate).ToList();
				var showLines = new List<StockValueDataRow>();
				foreach (var v in interval)
				{
					// Example: stock 10 with 4 bought after the bracket leaves 6. Bracket
					// purchases of 5 (newest) and 3 take 5 first, then the 3 is cut to 1 and the
					// loop stops at 0.
					if (restStok - v.PurchaseQty < 0)
					{
						v.PurchaseQty = restStok;
						showLines.Add(v);
					}
					else
					{
						showLines.Add(v);
					}
					restStok = restStok - v.PurchaseQty;
					if (restStok <= 0)
					{
						break;
					}
				}
				if (showLines.Count > 0)
				{
					varer.Add(itemNo, showLines);
				}
			}
			return varer.Select(p => buildReportRow(p.Key, p.Value)).ToList();
		}

		private ReportRow buildReportRow(string itemNo, List<StockValueDataRow> posts)
		{
			var row = new ReportRow { ItemNo = itemNo };
			row.Stock = posts.Sum(p => p.PurchaseQty);
			row.PurchaseDate = posts.Max(p => p.PurchaseDate);
			row.StockValue = posts.Sum(p => p.PurchaseQty * p.PricePerQty);
			// Weighted average: 5 units at 10 and 1 unit at 20 give 70 / 6 ≈ 11.67 per unit.
			row.PricePerQty = row.StockValue / posts.Sum(p => p.PurchaseQty);

			return row;
		}
	}

	public class Report
	{
		public List<ReportRow> ReportRows { get; set; } = new List<ReportRow>();
	}

	public class ReportRow
	{
		public string ItemNo { get; set; }
		public DateTime PurchaseDate { get; set; }
		public decimal Stock { get; set; }
		public decimal PricePerQty { get; set; }

		public decimal StockValue { get; set; }
	}
}
