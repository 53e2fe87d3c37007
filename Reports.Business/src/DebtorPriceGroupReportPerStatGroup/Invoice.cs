/*
 * Loads invoices for a debtor price group, either for a given date range or from 1 January up to
 * an end date, and turns them into Invoice objects holding DocumentLine lists. Both methods query
 * the invoice heads for the group, then fetch each head's item lines and look up each line's item
 * to copy its type and statistics group.
 */
using Lds.SmartFiltering.ToSQL;
using Reports.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    public class Invoice : DocumentBase
    {
        /// <summary>
        /// The range goes to InvoiceHead unchanged; when no heads match, the result is an empty
        /// list, not null.
        /// </summary>
        public static List<Invoice> LoadListForDebtorPriceGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            List<InvoiceHead> invoiceHeads = InvoiceHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, to);

            List<Invoice> list = new List<Invoice>();

            foreach (InvoiceHead row in invoiceHeads)
            {
                // The invoice number is stored in CreditmemoNo, and an invoice with no item lines
                // keeps an empty Lines list.
                Invoice invoice = new Invoice
                {
                    CreditmemoNo = row.InvoiceNo,
                    CustomerNo = row.CustomerNo,
                    CustomerName = row.CustomerName,
                    TransactionDate = row.TransactionDate,
                    Lines = new List<DocumentLine>()
                };

                // Each line costs one Item.GetSingle lookup, so the number of lookups grows with
                // the number of lines; every line takes the head's TransactionDate.
                foreach (InvoiceLine line in InvoiceLine.GetItemRowsForInvoice(row.InvoiceNo))
                {
                    Item item = Item.GetSingle(line.ItemNo);
                    DocumentLine docLine = new DocumentLine
                    {
                        ItemNo = line.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = line.LineAmount,
                        Qty = line.Qty,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = line.TransactionType,
                        TransactionDate = row.TransactionDate
                    };
                    invoice.Lines.Add(docLine);
                }

                list.Add(invoice);
            }

            return list;
        }

        public static List<Invoice> LoadListForDebtorPriceGroupYTD(string debtorPriceGroup, DateTime endDate)
        {
            // The range starts at midnight on 1 January of endDate's year and keeps endDate's own
            // time, so an end date in March covers January through that day.
            DateTime from = new DateTime(endDate.Year, 1, 1);
            List<InvoiceHead> invoiceHeads = InvoiceHead.GetRowsWithForGroupInDaterange(debtorPriceGroup, from, endDate);

            List<Invoice> list = new List<Invoice>();

            foreach (InvoiceHead row in invoiceHeads)
            {
                // From here on, the steps match those in LoadListForDebtorPriceGroupInDaterange.
                Invoice invoice = new Invoice
                {
                    CreditmemoNo = row.InvoiceNo,
                    CustomerNo = row.CustomerNo,
                    CustomerName = row.CustomerName,
                    TransactionDate = row.TransactionDate,
                    Lines = new List<DocumentLine>()
                };

                foreach (InvoiceLine line in InvoiceLine.GetItemRowsForInvoice(row.InvoiceNo))
                {
                    Item item = Item.GetSingle(line.ItemNo);
                    DocumentLine docLine = new DocumentLine
                    {
                        ItemNo = line.ItemNo,
                        ItemType = item.ItemType,
                        LineAmount = line.LineAmount,
                        Qty = line.Qty,
                        StatisticsGroup = item.StatisticsGroup,
                        TransactionType = line.TransactionType,
                        TransactionDate = row.TransactionDate
                    };
                    invoice.Lines.Add(docLine);
                }

                list.Add(invoice);
            }

            return list;
        }
    }
}
