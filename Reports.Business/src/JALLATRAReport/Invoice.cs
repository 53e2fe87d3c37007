/*
 * Builds the invoices of one debtor price group within a date range as report documents. Each head
 * row becomes an Invoice, with its invoice number stored in CreditmemoNo. Each line is joined with
 * its item record for the item type and statistics group. Unlike credit memos, amounts and
 * quantities keep their sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.JALLATRAReport
{
    public class Invoice : DocumentBase
    {
        public static List<Invoice> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            var invoiceHeads = InvoiceHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);
            var invoices = new List<Invoice>();
            foreach (var invoiceHead in invoiceHeads)
            {
                var invoice = new Invoice
                {
                    CreditmemoNo = invoiceHead.InvoiceNo,
                    CustomerNo = invoiceHead.CustomerNo,
                    CustomerName = invoiceHead.CustomerName,
                    TransactionDate = invoiceHead.TransactionDate,
                    Lines = new List<DocumentLine>(),
                };
                // Lines are fetched with a separate call for each invoice, keyed by the invoice
                // number.
                var invoicelines = InvoiceLine.GetItemRowsForInvoice(invoiceHead.InvoiceNo);
                foreach (var invoiceline in invoicelines)
                {
                    // ItemType and StatisticsGroup come from the item record and drive the line's
                    // ReportItemType classification.
                    var item = Item.GetSingle(invoiceline.ItemNo);
                    var docLine = new DocumentLine
                    {
                        ItemNo = invoiceline.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = invoiceline.LineAmount,
                        Qty = invoiceline.Qty,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = invoiceline.TransactionType,
                        TransactionDate = invoiceHead.TransactionDate
                    };
                    invoice.Lines.Add(docLine);
                }
                invoices.Add(invoice);
            }

            return invoices;
        }
    }
}
