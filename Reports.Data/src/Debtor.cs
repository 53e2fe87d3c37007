/*
 * Reads debtor records from ew$debitor, either one by number or all in a price group, with Dapper
 * mapping the aliased columns onto the four properties.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;
namespace Reports.Data
{
    public class Debtor
    {
        const string sqlSingle = @"select Nummer DebtorNo, Navn DebtorName, DebitorPrisGruppe DebtorPriceGroup, [VoresKontonr] AccountNo from ew$debitor where nummer = @debtorNo";
        public static Debtor GetSingle(string debtorNo)
        {
            using (var conn = Connection.DB)
            {
                // Single throws unless exactly one debtor has this number.
                return conn.Query<Debtor>(sqlSingle, new { debtorNo = debtorNo }).Single();
            }
        }
        
        const string sqlGroup = @"select Nummer DebtorNo, Navn DebtorName, DebitorPrisGruppe DebtorPriceGroup, [VoresKontonr] AccountNo from ew$debitor where debitorprisgruppe = @DebtorPriceGroup";
        /// <summary>
        /// Returns an empty list, not null, when no debtor belongs to the group; the list is fully
        /// read before the connection is disposed.
        /// </summary>
        public static List<Debtor> GetRowsForPriceGroup(string debtorPriceGroup)
        {
            List<Debtor> ret = null;
            using (var conn = Connection.DB)
            {
                conn.Open();
                ret = conn.Query<Debtor>(sqlGroup, new { DebtorPriceGroup = debtorPriceGroup }).ToList();
            }
            return ret;
        }

        public string DebtorNo { get; set; }

        public string DebtorName { get; set; }

        public string DebtorPriceGroup { get; set; }

        public string AccountNo { get; set; }
    }
}
