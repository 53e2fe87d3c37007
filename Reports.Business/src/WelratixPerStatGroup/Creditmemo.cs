/*
 * Loads the credit memos for a debtor price group within a date range. Each header is paired with
 * its item lines, and every line is given the item's type and statistics group.
 */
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
			var creditmemoHeads = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);
			var result = new List<Creditmemo>();
			foreach (var creditmemoHead in creditmemoHeads)
			{
				var creditmemo = new Creditmemo { CreditmemoNo = creditmemoHead.CreditmemoNo, CustomerNo = creditmemoHead.CustomerNo, CustomerName = creditmemoHead.CustomerName, TransactionDate = creditmemoHead.TransactionDate, Lines = new List<DocumentLine>() };
				var lines = CreditmemoLine.GetItemRowsForInvoice(creditmemoHead.CreditmemoNo);
				foreach (var line in lines)
				{
					var item = Item.GetSingle(line.ItemNo);
					// Amount and quantity are negated, so summing these lines together with
					// invoice lines nets the credit against sales. For example, quantity 2 and
					// amount 100 become -2 and -100.
					var docLine = new DocumentLine()
					{
						ItemNo = line.ItemNo,
						ItemType = item.ItemType,
						LineAmount = line.LineAmount * -1.0M,
						Qty = line.Qty * -1.0M,
						StatisticsGroup = item.StatisticsGroup,
						TransactionType = line.TransactionType,
						TransactionDate = creditmemoHead.TransactionDate
					};
					creditmemo.Lines.Add(docLine);
				}
				result.Add(creditmemo);
			}
			return result;
		}
	}
}
