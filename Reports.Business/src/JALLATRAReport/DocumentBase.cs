/*
 * Holds the header fields and line list shared by invoices and credit memos. Both loaders store
 * their document number in CreditmemoNo.
 */
using System;
using System.Collections.Generic;

namespace Reports.Business.JALLATRAReport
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
