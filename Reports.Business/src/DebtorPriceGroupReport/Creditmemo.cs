/*
 * Loads the credit memos for one debtor price group and date range and turns each into a
 * Creditmemo with its item lines. For each head row returned, it fetches that memo's item lines,
 * looks up each line's item to copy its item type and statistics group, and builds one
 * DocumentLine per line. Every line costs one item lookup, so a memo with ten lines makes ten
 * lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReport
{
    // ReSharper disable once InconsistentNaming
    public class Creditmemo : DocumentBase
    {
        public static List<Creditmemo> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from,
            DateTime to)
        {
            var creditmemoHeads = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            var creditmemos = new List<Creditmemo>();
            foreach (var creditmemoHead in creditmemoHeads)
            {
                var creditmemo = new Creditmemo
                {
                    CreditmemoNo = creditmemoHead.CreditmemoNo,
                    CustomerNo = creditmemoHead.CustomerNo,
                    CustomerName = creditmemoHead.CustomerName,
                    Lines = new List<DocumentLine>()
                };

                foreach (var creditmemoLine in CreditmemoLine.GetItemRowsForInvoice(creditmemoHead.CreditmemoNo))
                {
                    var item = Item.GetSingle(creditmemoLine.ItemNo);
                    // Quantity and amount are negated so that credit lines subtract when they are
                    // summed together with invoice lines. For example, a credited line of 4 units
                    // and 1000 becomes -4 and -1000.
                    var docLine = new DocumentLine
                    {
                        ItemNo = creditmemoLine.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = creditmemoLine.LineAmount*-1, //Reverse value on purpose
                        Qty = creditmemoLine.Qty*-1, //Reverse value on purpose
                        StatisticsGroup = item.StatisticsGroup
                    };
                    creditmemo.Lines.Add(docLine);
                }
                creditmemos.Add(creditmemo);
            }
            return creditmemos;
        }
    }
}
