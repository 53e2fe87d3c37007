using Reports.Data;
using System;
using System.Collections.Generic;

namespace Reports.Business.WelratixPerStatGroup
{
	public class Creditmemo : DocumentBase
	{
		public static List<Creditmemo> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
		{
			// Each head's lines are loaded with separate item lookups per line.
			var invoices = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);
			var result = new List<Creditmemo>();
			foreach (var inv in invoices)
			{
				var invoice = new Creditmemo { CreditmemoNo = inv.CreditmemoNo, CustomerNo = inv.CustomerNo, CustomerName = inv.CustomerName, TransactionDate = inv.TransactionDate, Lines = new List<DocumentLine>() };
				var lines = CreditmemoLine.GetItemRowsForInvoice(inv.CreditmemoNo);
				foreach (var line in lines)
				{
					var item = Item.GetSingle(line.ItemNo);
					var docLine = new DocumentLine()
					{
						ItemNo = line.ItemNo,
						ItemType = item.ItemType,
						LineAmount = line.LineAmount * -1.0M,
						Qty = line.Qty * -1.0M,
						StatisticsGroup = item.StatisticsGroup,
						TransactionType = line.TransactionType,
						TransactionDate = inv.TransactionDate
					};
					invoice.Lines.Add(docLine);
				}
				result.Add(invoice);
			}
			return result;
		}
	}
}
