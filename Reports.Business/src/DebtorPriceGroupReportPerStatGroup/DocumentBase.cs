/*
 * Common header for invoices and credit memos, so both can share one list; the credit memo loaders
 * leave CustomerAccountNo unset.
 */
using System;
using System.Collections.Generic;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    public abstract class DocumentBase
    {
        public string CreditmemoNo { get; set; }

        public string CustomerNo { get; set; }

        public string CustomerAccountNo { get; set; }

        public string CustomerName { get; set; }

        public DateTime TransactionDate { get; set; }

        public List<DocumentLine> Lines { get; set; }
    }
}
