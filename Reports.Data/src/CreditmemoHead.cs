/*
 * Reads credit memo headers from ew$salgskreditnotahoved. It can fetch one header by number, or
 * every header whose customer is in a given debtor price group and whose posting date lies in a
 * range. Dapper fills the four properties by matching the SQL aliases to their names, so an alias
 * and its property must be renamed together.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;
namespace Reports.Data
{
    public class CreditmemoHead
    {
        const string sqlSingle = @"
select h.Nummer CreditmemoNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgskreditnotahoved h
where h.Nummer = @creditmemoNo";
        public static CreditmemoHead GetSingle(string no)
        {
            using (var conn = Connection.DB)
            {
                // Single throws when the number matches no row or more than one, so callers get an
                // exception rather than null.
                return conn.Query<CreditmemoHead>(sqlSingle, new { creditmemoNo = no }).Single();
            }
        }


        /// <summary>
        /// Both date bounds are inclusive, and the inner join drops headers whose customer number
        /// has no row in ew$debitor.
        /// </summary>
        const string sqlGroupInDaterange = @"select h.Nummer CreditmemoNo, Kundenr CustomerNo, Kundenavn CustomerName, BogføringsDato TransactionDate
from ew$salgskreditnotahoved h
inner join ew$debitor d on d.nummer = h.kundenr
where d.Debitorprisgruppe = @debtorPriceGroup
and h.bogføringsdato >= @from
and h.bogføringsdato <= @to";
        public static List<CreditmemoHead> GetRowsWithForGroupInDaterange(string debtorPriceGroup, DateTime from, DateTime to)
        {
            List<CreditmemoHead> ret = null;
            using (var conn = Connection.DB)
            {
                conn.Open();
                ret = conn.Query<CreditmemoHead>(sqlGroupInDaterange, new { debtorPriceGroup = debtorPriceGroup, from = from, to = to }).ToList();
            }
            return ret;
        }



        public string CreditmemoNo { get; set; }

        public string CustomerNo { get; set; }

        public string CustomerName { get; set; }

        public DateTime TransactionDate { get; set; }
    }
}
