/*
 * Loads the item lines of one credit memo into a list, which is fully read before the connection
 * is disposed.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
namespace Reports.Data
{
    public class CreditmemoLine
    {
        /// <summary>
        /// Only lines with [type] = 2 are selected. A number with no matching lines gives an empty
        /// list, not null.
        /// </summary>
        const string sqlGetItemRowsForInvoice = @"select Bilagsnr CreditmemoNo, Nummer ItemNo, Antal Qty, Nettobeløb LineAmount, TransaktionsArt TransactionType from ew$salgskreditnotalinje l where l.bilagsnr = @creditmemoNo and l.[type] = 2";
        public static List<CreditmemoLine> GetItemRowsForInvoice(string creditmemoNo)
        {
            List<CreditmemoLine> ret = null;
            using (var conn = Connection.DB)
            {
                ret = conn.Query<CreditmemoLine>(sqlGetItemRowsForInvoice, new { creditmemoNo = creditmemoNo }).ToList();
            }
            return ret;
        }




        public string CreditmemoNo { get; set; }

        public string ItemNo { get; set; }

        public decimal Qty { get; set; }

        public decimal LineAmount { get; set; }

        public string TransactionType { get; set; }
    }
}
