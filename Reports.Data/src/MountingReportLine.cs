/*
 * Returns every line of each sales invoice that holds at least one item in Statistikgruppe 8,
 * ordered by document number. Query runs the SQL text unchanged, so the [[WHERE]] token must be
 * replaced first.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;
namespace Reports.Data
{
    public class MountingReportLine
    {
        /// <summary>
        /// The exists test keeps all lines of a matching invoice, not only its group 8 lines. The v
        /// and d joins let the inserted condition filter on item and debtor columns.
        /// </summary>
        public const string SqlTemplate = @"
;with cteMountInvoices as (
	select distinct bilagsnr nummer
	from EW$Salgsfakturalinie l
	inner join ew$vare v on v.nummer = l.nummer
	where v.Statistikgruppe = 8
)
select l.Bilagsnr DocumentNo, l.Afsendelsesdato ShipmentDate
, l.Kundenr CustomerNo, l.Nummer ItemNo
, l.Beskrivelse Description, cast(l.Antal as money) Quantity
from EW$Salgsfakturalinie l
inner join EW$Vare v
	on v.nummer = l.Nummer
inner join EW$Debitor d
	on d.Nummer = l.Kundenr
where exists(select null from cteMountInvoices m where m.nummer = l.bilagsnr)
AND ([[WHERE]])
order by l.Bilagsnr
";

        public static List<MountingReportLine> Query(string sql)
        {
            using (var conn = Connection.DB)
            {
                var items = conn.Query<MountingReportLine>(sql);
                return items.ToList();
            }
        }

        public string DocumentNo { get; set; }
        public DateTime ShipmentDate { get; set; }
        public string CustomerNo { get; set; }
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
    }

}
