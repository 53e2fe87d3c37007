/*
 * Reads posted sales invoice headers from ew$salgsfakturahoved. It can fetch one header by invoice
 * number, or every header whose customer's debtor price group matches and whose posting date lies
 * between two bounds. The aliases must match the property names for Dapper to fill them.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;
namespace Reports.Data
{
    public class InvoiceHead
    {
        const string sqlSingle = @"
select h.Nummer InvoiceNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgsfakturahoved h
where h.Nummer = @invoiceNo";
        public static InvoiceHead GetSingle(string no)
        {
            using (var conn = Connection.DB)
            {
                // Throws rather than returning null when the number is missing or appears more
                // than once.
                return conn.Query<InvoiceHead>(sqlSingle, new { invoiceNo = no }).Single();
            }
        }


        /// <summary>
        /// The inner join to ew$debitor drops headers whose customer has no debtor row. Both date
        /// bounds are inclusive.
        /// </summary>
        const string sqlGroupInDaterange = @"select h.Nummer InvoiceNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgsfakturahoved h
inner join ew$debitor d on d.nummer = h.kundenr
where d.Debitorprisgruppe = @debtorPriceGroup
and h.bogføringsdato >= @from
and h.bogføringsdato <= @to";
        public static List<InvoiceHead> GetRowsWithForGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            List<InvoiceHead> ret = null;
            using (var conn = Connection.DB)
            {
                conn.Open();
                ret = conn.Query<InvoiceHead>(sqlGroupInDaterange, new { debtorPriceGroup = debtorPriceGroup, from = from, to = to }).ToList();
            }
            return ret;
        }



        public string InvoiceNo { get; set; }

        public string CustomerNo { get; set; }

        public string CustomerName { get; set; }

        public DateTime TransactionDate { get; set; }


    }
}
