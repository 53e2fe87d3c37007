/*
 * Holds the customer data, document number and item lines that invoices and credit memos share.
 */
using System.Collections.Generic;

namespace Reports.Business.DebtorPriceGroupReport
{
    public abstract class DocumentBase
    {
        public string CreditmemoNo { get; set; }
        public string CustomerNo { get; set; }
        public string CustomerName { get; set; }

        public List<DocumentLine> Lines { get; set; }
    }
}
