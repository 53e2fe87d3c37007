using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReport
{
    // ReSharper disable once InconsistentNaming
    public class Creditmemo : DocumentBase
    {
        /// <summary>
        /// Loads the group's credit notes in the date range. Every line is read with its quantity
        /// and amount negated.
        /// </summary>
        public static List<Creditmemo> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from,
            DateTime to)
        {
            var invoices = CreditmemoHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            // Looks each line's item up on its own, so this makes one item query per line.
            var test = new List<Creditmemo>();
            foreach (var invoice in invoices)
            {
                var invoiceTemp = new Creditmemo
                {
                    CreditmemoNo = invoice.CreditmemoNo,
                    CustomerNo = invoice.CustomerNo,
                    CustomerName = invoice.CustomerName,
                    Lines = new List<DocumentLine>()
                };

                foreach (var invoiceLine in CreditmemoLine.GetItemRowsForInvoice(invoice.CreditmemoNo))
                {
                    var item = Item.GetSingle(invoiceLine.ItemNo);
                    // The negated sign means credit notes reduce sums when they are added together
                    // with invoices. For example, a credit line of qty 4 and amount 1000 becomes
                    // -4 and -1000.
                    var docLine = new DocumentLine
                    {
                        ItemNo = invoiceLine.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = invoiceLine.LineAmount*-1, //Reverse value on purpose
                        Qty = invoiceLine.Qty*-1, //Reverse value on purpose
                        StatisticsGroup = item.StatisticsGroup
                    };
                    invoiceTemp.Lines.Add(docLine);
                }
                test.Add(invoiceTemp);
            }
            return test;
        }
    }
}
