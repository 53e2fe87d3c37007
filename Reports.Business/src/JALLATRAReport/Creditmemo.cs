/*
 * Builds the credit memos of one debtor price group within a date range as report documents. Each
 * head row becomes a Creditmemo, and each of its lines is joined with its item record to get the
 * item type and statistics group. Amounts and quantities are negated, so these lines carry the
 * opposite sign of invoice lines built the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.JALLATRAReport
{
    public class Creditmemo : DocumentBase
    {
        public static List<Creditmemo> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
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
                    TransactionDate = creditmemoHead.TransactionDate,
                    Lines = new List<DocumentLine>(),
                };
                // Lines are fetched with a separate call for each credit memo, keyed by the credit
                // memo number.
                var creditmemolines = CreditmemoLine.GetItemRowsForInvoice(creditmemoHead.CreditmemoNo);
                foreach (var creditmemoline in creditmemolines)
                {
                    // The item lookup supplies ItemType and StatisticsGroup, which
                    // DocumentLine.ReportItemType uses to classify the line.
                    var item = Item.GetSingle(creditmemoline.ItemNo);
                    var docLine = new DocumentLine
                    {
                        ItemNo = creditmemoline.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = creditmemoline.LineAmount * -1,
                        Qty = creditmemoline.Qty * -1,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = creditmemoline.TransactionType,
                        TransactionDate = creditmemoHead.TransactionDate
                    };
                    creditmemo.Lines.Add(docLine);
                }
                creditmemos.Add(creditmemo);
            }
            return creditmemos;
        }
    }
}
