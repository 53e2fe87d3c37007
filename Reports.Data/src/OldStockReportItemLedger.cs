/*
 * Reads ledger entries for a source number, split at a cut-off date. QueryOldStock takes entries
 * posted strictly after the date, and QueryPurchDate takes entries on or before it, so for the
 * same arguments no entry is in both results. Both skip hidden or blocked items and items whose
 * producer is 'EW'. Each returns a dictionary keyed by item number. An item with no entries has no
 * key, so looking it up with the indexer throws KeyNotFoundException.
 */
namespace Reports.Data
{
    using Dapper;
    using Lds.DataConn;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    /// <summary>
    /// This class purposed to supply data
    /// </summary>
    internal class OldStockReportItemLedger
    {
        /// <summary>
        /// The quantity is cast to int and then made absolute, so the sign is dropped: an Antal of
        /// -4 and one of 4 both read as 4.
        /// </summary>
        public const string SqlTemplateOldStock = @"
select vp.Varenr [ItemNo], vp.Bogføringsdato [PostingDate], abs(cast(vp.Antal as int)) [Quantity]
from EW$Varepost vp
inner join EW$Vare v on v.[Nummer] = vp.Varenr
where vp.Kildenr = @sourceNo
and vp.Bogføringsdato > @cutOffDate
and v.Skjules = 0
and v.Spærret = 0
and v.Producent <> 'EW'
order by vp.Bogføringsdato desc";

        /// <summary>
        /// This uses &lt;= where SqlTemplateOldStock uses &gt;, so an entry posted exactly on the
        /// cut-off date lands here.
        /// </summary>
        public const string SqlTemplatePurchDate = @"
select vp.Varenr [ItemNo], vp.Bogføringsdato [PostingDate], abs(cast(vp.Antal as int)) [Quantity]
from EW$Varepost vp
inner join EW$Vare v on v.[Nummer] = vp.Varenr
where vp.Kildenr = @sourceNo
and vp.Bogføringsdato <= @cutOffDate
and v.Skjules = 0
and v.Spærret = 0
and v.Producent <> 'EW'
order by vp.Bogføringsdato desc";



        /// <summary>
        /// Query for OldStockReportItemLedger list by sourceNo and period
        /// </summary>
        /// <param name="sourceNo"></param>
        /// <param name="cutOffDate"></param>
        /// <returns></returns>
        public static Dictionary<string, List<OldStockReportItemLedger>> QueryOldStock(string sourceNo, DateTime cutOffDate)
        {
            using (var db = Connection.DB)
            {
                // GroupBy keeps the source order inside each group, so every list stays newest
                // first, as the ORDER BY sets.
                return db.Query<OldStockReportItemLedger>(SqlTemplateOldStock, new { sourceNo, cutOffDate })
                    .GroupBy(p => p.ItemNo).ToDictionary(p => p.Key, p => p.ToList());
            }
        }
        /// <summary>
        /// Query for OldStockReportItemLedger list by sourceNo and period
        /// </summary>
        /// <param name="sourceNo"></param>
        /// <param name="cutOffDate"></param>
        /// <returns></returns>
        public static Dictionary<string, List<OldStockReportItemLedger>> QueryPurchDate(string sourceNo, DateTime cutOffDate)
        {
            using (var db = Connection.DB)
            {
                // This groups the same way as QueryOldStock, so each item's list is newest first.
                return db.Query<OldStockReportItemLedger>(SqlTemplatePurchDate, new { sourceNo, cutOffDate })
                    .GroupBy(p => p.ItemNo).ToDictionary(p => p.Key, p => p.ToList());
            }
        }

        public string ItemNo { get; set; }

        public DateTime PostingDate { get; set; }

        /// <summary>
        /// Never negative, because the SQL applies abs.
        /// </summary>
        public int Quantity { get; set; }
    }
}
