/*
 * Abstract holder for a document's customer and credit memo header fields, its transaction date
 * and its list of lines.
 */
using System;
using System.Collections.Generic;

namespace Reports.Business.WelratixPerStatGroup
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
