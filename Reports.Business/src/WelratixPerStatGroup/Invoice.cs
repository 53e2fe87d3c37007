/*
 * Builds Invoice objects for one debtor price group and date range from the invoice head and line
 * tables. Each line is enriched with item data. The code issues one line query per invoice and one
 * item lookup per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.WelratixPerStatGroup
{
    public class Invoice : DocumentBase
    {
        /// <summary>
        /// Returns one Invoice per head row in the order the query returns them. An empty result
        /// gives an empty list, not null.
        /// </summary>
        public static List<Invoice> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            List<InvoiceHead> rows = InvoiceHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            List<Invoice> invoices = new List<Invoice>();
            foreach (InvoiceHead invoiceHead in rows)
            {
                Invoice inv = new Invoice();
                // The head's InvoiceNo is stored in CreditmemoNo and is also used below to load
                // this invoice's lines.
                inv.CreditmemoNo = invoiceHead.InvoiceNo;
                inv.CustomerNo = invoiceHead.CustomerNo;
                inv.CustomerName = invoiceHead.CustomerName;
                inv.TransactionDate = invoiceHead.TransactionDate;
                inv.Lines = new List<DocumentLine>();

                foreach (InvoiceLine line in InvoiceLine.GetItemRowsForInvoice(invoiceHead.InvoiceNo))
                {
                    // ItemType and StatisticsGroup are not on the invoice line; they come from the
                    // item record found by the line's ItemNo.
                    Item item = Item.GetSingle(line.ItemNo);

                    var doc = new DocumentLine();
                    doc.ItemNo = line.ItemNo;
                    doc.ItemType = item.ItemType;
                    doc.LineAmount = line.LineAmount;
                    doc.Qty = line.Qty;
                    doc.StatisticsGroup = item.StatisticsGroup;
                    doc.TransactionType = line.TransactionType;
                    // Each line takes its date from the invoice head, so all lines of an invoice
                    // share that head's TransactionDate.
                    doc.TransactionDate = invoiceHead.TransactionDate;

                    inv.Lines.Add(doc);
                }
                invoices.Add(inv);
            }
            return invoices;
        }
    }
}
