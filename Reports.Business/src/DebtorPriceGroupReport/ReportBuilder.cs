/*
 * Builds a per-debtor summary of item quantities and amounts for one debtor price group over a
 * date range. The constructor loads invoices and credit memos, adds an empty invoice for each
 * debtor in the group that has no document, and groups everything by customer number. For each
 * customer, lines from all of that customer's documents are merged by report item type. Each item
 * type then feeds one ReportRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReport
{
	public class ReportBuilder
	{
		private List<DocumentBase> _documents;

		public string DebtorPriceGroup { get; private set; }
		public DateTime From { get; private set; }
		public DateTime To { get; private set; }


		public ReportBuilder(string debtorPriceGroup, DateTime from, DateTime to)
		{
			DebtorPriceGroup = debtorPriceGroup;
			From = from;
			To = to;
			// All loading and summing happen here, so Report is complete once the constructor
			// returns.
			buildReportData();
		}

		public Report Report { get; private set; }

		private void buildReportData()
		{
			Report = new Report();
			_documents =
				Invoice.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, From, To)
					.Cast<DocumentBase>().ToList();
			_documents.AddRange(Creditmemo.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, From, To));

			//Append debtors to documents
			foreach (var deb in Debtor.GetRowsForPriceGroup(DebtorPriceGroup)
				.Where(deb => _documents.All(p => p.CustomerNo != deb.DebtorNo)))
			{
				// The empty placeholder gives debtors without documents a row of zeros. Lines must
				// be non-null because the SelectMany below reads p.Lines.
				_documents.Add(new Invoice {CustomerNo = deb.DebtorNo, CustomerName = deb.DebtorName, Lines = new List<DocumentLine>()});
			}

			var groupedDocuments = _documents.GroupBy(p => p.CustomerNo).ToList().ToDictionary(p => p.Key, p => p.ToList());
			foreach (var kvpGDoc in groupedDocuments)
			{
				var doc = kvpGDoc.Value.FirstOrDefault();
				if (doc == null)
					continue;
				var debtorNo = kvpGDoc.Key;
				// The name comes from the first document in the customer's group.
				var debtorName = doc.CustomerName;
				// Lines with ReportItemType Unknown are dropped. Same-type lines from every
				// document of the customer are merged into one sequence per type.
				var itemTypeGroups =
					kvpGDoc.Value.SelectMany(p => p.Lines.GroupBy(q => q.ReportItemType))
						.Where(p => p.Key != DocumentLine.ReportItemTypes.Unknown)
						.GroupBy(p => p.Key)
						.ToDictionary(p => p.Key, p => p.SelectMany(q => q.ToList()));
				var reportRow = new ReportRow {DebtorNo = debtorNo, DebtorName = debtorName};
				foreach (var kvp in itemTypeGroups)
				{
					buildReportRow(kvp, reportRow);
				}
				Report.ReportRows.Add(reportRow);
			}
		}

		/// <summary>
		/// For each quantity type, the row gets the summed Qty, and the summed LineAmount and Qty
		/// are also added to Amount and QtyTotal. For example, Tyre lines with Qty 2 and 4 and
		/// amounts 100 and 200 give QtyTyre 6, Amount += 300, QtyTotal += 6.
		/// </summary>
		private static void buildReportRow(KeyValuePair<DocumentLine.ReportItemTypes, IEnumerable<DocumentLine>> itemType, ReportRow row)
		{
			var docLines = itemType.Value.ToList();
			var qt = docLines.Sum(p => p.Qty);
			switch (itemType.Key)
			{
				case DocumentLine.ReportItemTypes.AlloyRim:
					row.QtyAlloyRim = qt;
					break;
				case DocumentLine.ReportItemTypes.SteelRim:
					row.QtySteelRim = qt;
					break;
				case DocumentLine.ReportItemTypes.Cobra:
					row.QtyCobra = qt;
					break;
				case DocumentLine.ReportItemTypes.Tyre:
					row.QtyTyre = qt;
					break;
				case DocumentLine.ReportItemTypes.Mountings:
					row.QtyMountings = qt;
					break;
				case DocumentLine.ReportItemTypes.TPMS:
					row.QtyTPMS = qt;
					break;
				case DocumentLine.ReportItemTypes.BomItem:
					// BomItem lines add only to Amount, never to QtyTotal.
					row.Amount += docLines.Sum(p => p.LineAmount);
					break;
				// Any other type returns before the totals, so it contributes nothing.
				default:
					return;
			}

			if (itemType.Key == DocumentLine.ReportItemTypes.BomItem)
				return;
			row.Amount += docLines.Sum(p => p.LineAmount);
			row.QtyTotal += qt;

		}
	}


	/// <summary>
	/// ReportBuilder fills only ReportRows. QtyTotal, AmountTotal and PercentageAmount keep their
	/// default of zero there.
	/// </summary>
	public class Report
	{
		public Report()
		{
			ReportRows = new List<ReportRow>();
		}

		public decimal QtyTotal { get; set; }
		public decimal AmountTotal { get; set; }
		public decimal PercentageAmount { get; set; }
		public List<ReportRow> ReportRows { get; set; }
	}

	public class ReportRow
	{
		public string DebtorNo { get; set; }
		public string DebtorName { get; set; }

		public decimal Amount { get; set; }
		public decimal QtyAlloyRim { get; set; }
		public decimal QtySteelRim { get; set; }
		public decimal QtyCobra { get; set; }
		public decimal QtyTyre { get; set; }
		public decimal QtyMountings { get; set; }
		public decimal QtyTPMS { get; set; }
		public decimal QtyTotal { get; set; }

		public override string ToString()
		{
			return string.Format("Deb:{0}, Amount:{1}, QtyTotal:{2}", DebtorNo, Amount, QtyTotal);
		}
	}
}
