/*
 * Loads the invoices for one debtor price group and date range as Invoice objects. It fetches each
 * invoice's item lines and looks up every line's item to get its type and statistics group.
 * Quantities and amounts are copied as they are, unlike credit memos, which negate them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReport
{
    public class Invoice : DocumentBase
    {
        public static List<Invoice> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from,
            DateTime to)
        {
            var invoiceHeads = InvoiceHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            var invoices = new List<Invoice>();
            foreach (var invoiceHead in invoiceHeads)
            {
                // The invoice number goes into CreditmemoNo, which is the document-number property
                // of DocumentBase.
                var invoice = new Invoice
                {
                    CreditmemoNo = invoiceHead.InvoiceNo,
                    CustomerNo = invoiceHead.CustomerNo,
                    CustomerName = invoiceHead.CustomerName,
                    Lines = new List<DocumentLine>()
                };

                foreach (var invoiceLine in InvoiceLine.GetItemRowsForInvoice(invoiceHead.InvoiceNo))
                {
                    // This makes one item lookup per invoice line.
                    var item = Item.GetSingle(invoiceLine.ItemNo);
                    var docLine = new DocumentLine
                    {
                        ItemNo = invoiceLine.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = invoiceLine.LineAmount,
                        Qty = invoiceLine.Qty,
                        StatisticsGroup = item.StatisticsGroup
                    };
                    invoice.Lines.Add(docLine);
                }
                invoices.Add(invoice);
            }
            return invoices;
        }
    }
}
