/*
 * Lists items that have post type 0 ledger entries for a given source number, positive inventory
 * and a producer other than 'EW'. Query runs the SQL through Dapper with sourceNo bound as a
 * parameter and fills one object per item, matching the column aliases to the property names.
 */
namespace Reports.Data
{
    using Dapper;
    using Lds.DataConn;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    /// <summary>
    /// This class purposed to outdated item query only
    /// </summary>
    internal class OldStockReportItem
    {
        /// <summary>
        /// The distinct in cteVp and the max in cteItemRef each yield one row per item, so the
        /// joins do not duplicate items. The left join keeps items with no type 2 reference, and
        /// these get '-' as CreditorItemNo.
        /// </summary>
        public const string SqlTemplate = @"
;with cteVp as (
	select distinct vp.Varenr
	from ew$varepost vp
	where vp.Kildenr = @sourceNo	
	and vp.Posttype = 0 --Køb
)
, cteStock as (
	select st.ItemNo, st.Inventory
	from LanmenexBig.dbo.EW$StockInfo st
	where st.Inventory > 0
)
, cteItemRef as (
	select ref.Varenr_, max(ref.Varereferencenr_) [Varereferencenr_]
	from EW$Varereference ref
	where ref.Varereferencetype = 2 --Kreditor
	and ref.Varereferencetypenr_ = @sourceNo
	group by ref.Varenr_
)
select v.Nummer [ItemNo], v.AlternativtVarenr [AltItemId], isnull(ref.Varereferencenr_, '-') [CreditorItemNo], st.Inventory [Stock]
from ew$vare v
inner join cteVp vp on vp.Varenr = v.Nummer
inner join cteStock st on st.ItemNo = v.Nummer
left outer join cteItemRef ref on ref.Varenr_ = v.Nummer
where v.Producent <> 'EW'";
        


        /// <summary>
        /// Query for OutdatedItem list by sourceNo
        /// </summary>
        /// <param name="sourceNo"></param>
        /// <returns></returns>
        public static List<OldStockReportItem> Query(string sourceNo)
        {
            using (var db = Connection.DB)
            {
                // Renaming a property or a column alias breaks the mapping between them.
                return db.Query<OldStockReportItem>(SqlTemplate, new { sourceNo }).ToList();
            }
        }

        public string ItemNo { get; set; }

        public int AltItemId { get; set; }

        public string CreditorItemNo { get; set; }

        public int Stock { get; set; }
    }
}
