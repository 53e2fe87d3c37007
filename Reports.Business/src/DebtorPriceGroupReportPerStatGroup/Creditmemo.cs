/*
 * Turns credit memo header and line rows for a debtor price group into Creditmemo documents. Their
 * lines have quantity and amount negated, so summing them next to invoices subtracts what was
 * credited. Each loader reads the headers for a date range, then reads each header's item rows and
 * looks up every row's item to get its type and statistics group.
 */
using System;
using System.Collections.Generic;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    public class Creditmemo : DocumentBase
    {
        /// <summary>
        /// The range is passed to the header query unchanged, and each memo gets one DocumentLine
        /// per item row, in the order the rows come back.
        /// </summary>
        public static List<Creditmemo> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            var results = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            var creditmemos = new List<Creditmemo>();
            foreach (var result in results)
            {
                // Lines starts empty, so a memo with no item rows still has a non-null, empty
                // list.
                var creditmemo = new Creditmemo
                {
                    CreditmemoNo = result.CreditmemoNo,
                    CustomerNo = result.CustomerNo,
                    CustomerName = result.CustomerName,
                    TransactionDate = result.TransactionDate,
                    Lines = new List<DocumentLine>()
                };
                foreach (var row in CreditmemoLine.GetItemRowsForInvoice(result.CreditmemoNo))
                {
                    // One item lookup is made per line, because item type and statistics group
                    // come from the item and not from the line row.
                    var item = Item.GetSingle(row.ItemNo);
                    // A credited row with Qty 2 and LineAmount 50 becomes Qty -2 and LineAmount
                    // -50. Every line takes its header's transaction date, which the report
                    // builder uses to split period figures from year-to-date figures.
                    var line = new DocumentLine
                    {
                        ItemNo = row.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = row.LineAmount*-1,
                        Qty = row.Qty * -1,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = row.TransactionType,
                        TransactionDate = result.TransactionDate
                    };
                    creditmemo.Lines.Add(line);
                }
                creditmemos.Add(creditmemo);
            }
            return creditmemos;
        }

        /// <summary>
        /// Works like the range loader, but the range always starts on 1 January of endDate's year,
        /// so endDate 15 May covers 1 January to 15 May.
        /// </summary>
        public static List<Creditmemo> LoadListForDebtorPriceGroupYTD(string debtorPriceGroup, DateTime endDate)
        {
            var results = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, new DateTime(endDate.Year, 1, 1), endDate);

            var creditmemos = new List<Creditmemo>();
            foreach (var result in results)
            {
                var creditmemo = new Creditmemo
                {
                    CreditmemoNo = result.CreditmemoNo,
                    CustomerNo = result.CustomerNo,
                    CustomerName = result.CustomerName,
                    TransactionDate = result.TransactionDate,
                    Lines = new List<DocumentLine>()
                };
                foreach (var row in CreditmemoLine.GetItemRowsForInvoice(result.CreditmemoNo))
                {
                    var item = Item.GetSingle(row.ItemNo);
                    var line = new DocumentLine
                    {
                        ItemNo = row.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = row.LineAmount * -1,
                        Qty = row.Qty * -1,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = row.TransactionType,
                        TransactionDate = result.TransactionDate
                    };
                    creditmemo.Lines.Add(line);
                }
                creditmemos.Add(creditmemo);
            }
            return creditmemos;
        }
    }
}
