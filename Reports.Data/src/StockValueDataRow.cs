/*
 * For each item now in stock, loads its EW$Varepost rows with PostType 0 and Positiv 1 posted on
 * or after a date limit. Each row carries the unit cost from its matching EW$Værdipost row, and
 * the rows are grouped into one list per item number.
 */
using Lds.DataConn;
using System;
using Dapper;
using System.Linq;
using System.Collections.Generic;
namespace Reports.Data
{
    public class StockValueDataRow
    {
        /// <summary>
        /// Items must have positive inventory, Statistikgruppe 1 to 5 and a Varebogføringsgruppe
        /// other than 'DIVERSE'. Stock repeats that inventory on every row of the item.
        /// </summary>
        const string _sqlGetRows = @"
;with cteStockItems as (
	select i.ItemNo, cast(i.Inventory as money) Inventory
	from LanmenexBig.dbo.EW$StockInfo i
	inner join EW$Vare v on v.AlternativtVarenr = i.AltItemNo
	where i.Inventory > 0
	and v.Statistikgruppe in (1,2,3,4,5)
	and v.Varebogføringsgruppe <> 'DIVERSE'
)
SELECT p.Varenr ItemNo, 
	v.Inventory Stock, 
	vp.Bogføringsdato PurchaseDate,
	cast(p.Antal as money) PurchaseQty,
	cast(vp.Kostværdiprenhed as money) PricePerQty
FROM EW$Varepost p
INNER JOIN EW$Værdipost vp
	ON vp.Varepostnr = p.Løbenr
	AND vp.[Forventet kostpris] = 0
INNER JOIN cteStockItems v 
	ON v.ItemNo = p.Varenr
WHERE p.PostType = 0
AND p.Positiv = 1
AND vp.Bogføringsdato >= @dateLimit
ORDER BY vp.Bogføringsdato DESC";
        public string ItemNo { get; set; }
        public decimal Stock { get; set; }
        public DateTime PurchaseDate { get; set; }
        public decimal PurchaseQty { get; set; }
        public decimal PricePerQty { get; set; }

        public static Dictionary<string, List<StockValueDataRow>> Load(DateTime oldestPost)
        {
            using (var conn = Connection.DB)
            {
                // GroupBy keeps the query's order, so each list stays newest PurchaseDate first.
                // Items with no qualifying rows have no key.
                var ret = conn.Query<StockValueDataRow>(_sqlGetRows, new { dateLimit = oldestPost })
                    .GroupBy(p => p.ItemNo)
                    .ToDictionary(p => p.Key, p => p.ToList());
                return ret;
            }
        }
    }
}
