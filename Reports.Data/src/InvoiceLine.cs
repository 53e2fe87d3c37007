/*
 * Loads the item lines of one posted sales invoice into a list, read completely before the
 * connection is disposed.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
namespace Reports.Data
{
    public class InvoiceLine
    {
        /// <summary>
        /// Only [type] = 2 lines are selected, so an unknown invoice number or one without such
        /// lines gives an empty list.
        /// </summary>
        const string sqlGetItemRowsForInvoice = @"select Bilagsnr InvoiceNo, Nummer ItemNo, Antal Qty, Nettobeløb LineAmount, TransaktionsArt TransactionType from ew$salgsfakturalinie l where l.bilagsnr = @invoiceNo and l.[type] = 2";
        public static List<InvoiceLine> GetItemRowsForInvoice(string invoiceNo)
        {
            List<InvoiceLine> ret = null;
            using (var conn = Connection.DB)
            {
                ret = conn.Query<InvoiceLine>(sqlGetItemRowsForInvoice, new { invoiceNo = invoiceNo }).ToList();
            }
            return ret;
        }




        public string InvoiceNo { get; set; }

        public string ItemNo { get; set; }

        public decimal Qty { get; set; }

        public decimal LineAmount { get; set; }

        public string TransactionType { get; set; }
    }
}
