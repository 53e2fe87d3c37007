/*
 * Tracks how much of each posted purchase or sales invoice line has been settled, keeping the
 * settled quantity in EW$Lds_ReportGenerator_Ledger under ledger type, document number and line
 * number. Each subclass's SqlTemplate reads invoice lines left-joined to that ledger, and its
 * Query maps the rows to objects. After a caller changes UnsettledQuantity and sets RowUpdated,
 * Save inserts a ledger row for a new line or updates the existing one.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;
namespace Reports.Data
{
    public abstract class CreditorMountingReportLine
    {
        const string _insertSql = @"
INSERT INTO [dbo].[EW$Lds_ReportGenerator_Ledger]
([LedgerType],[Document No_],[Line No_],[Quantity],[Settled Quantity])
VALUES(@docType,@docNo,@lineNo,@qty,@settledQty)";
        const string _updateSql = @"
UPDATE [dbo].[EW$Lds_ReportGenerator_Ledger]
SET [Settled Quantity]=@settledQty
WHERE [LedgerType]=@docType AND [Document No_]=@docNo AND [Line No_]=@lineNo";

        /// <summary>
        /// Rows without RowUpdated are skipped. RowNew picks insert or update, and neither flag is
        /// changed here.
        /// </summary>
        public static void Save(CreditorMountingReportLine row)
        {
            if (!row.RowUpdated) return;
            if (row.RowNew) insert(row);
            else update(row);
        }

        static void update(CreditorMountingReportLine row)
        {
            using (var conn = Connection.DB)
            {
                // The ledger holds the settled quantity, not the unsettled one: Quantity 10 with
                // UnsettledQuantity 4 stores 6.
                conn.Execute(_updateSql, new
                {
                    docType = getDocType(row),
                    docNo = row.DocumentNo,
                    lineNo = row.LineNo,
                    settledQty = row.Quantity - row.UnsettledQuantity
                });
            }
        }

        static void insert(CreditorMountingReportLine row)
        {
            using (var conn = Connection.DB)
            {
                // Quantity is written only on insert; updates change just the settled column.
                conn.Execute(_insertSql, new
                {
                    docType = getDocType(row),
                    docNo = row.DocumentNo,
                    lineNo = row.LineNo,
                    qty = row.Quantity,
                    settledQty = row.Quantity - row.UnsettledQuantity
                });
            }
        }

        /// <summary>
        /// Purchase lines give 1 and sales lines give 0, the same values each template joins on;
        /// any other subclass throws.
        /// </summary>
        static int getDocType(CreditorMountingReportLine row)
        {
            if (row is CreditorMountingReportPurchase) return 1;
            if (row is CreditorMountingReportSale) return 0;
            throw new ArgumentOutOfRangeException("row", "Type unknown");
        }
        public string DocumentNo { get; set; }
        public int LineNo { get; set; }
        public string ItemNo { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnsettledQuantity { get; set; }
        public bool RowNew { get; set; }
        public bool RowUpdated { get; set; }
    }

    public class CreditorMountingReportPurchase : CreditorMountingReportLine
    {
        /// <summary>
        /// RowNew is 1 only when no ledger row exists, and lines whose settled quantity already
        /// reaches Antal are filtered out. The [[WHERE]] token is not valid SQL, so it must be
        /// replaced with a condition, which may use the l, h and c aliases, before the text reaches
        /// Query.
        /// </summary>
        public const string SqlTemplate = @"
select h.Nummer [DocumentNo], l.[Linjenr_] [LineNo]
, l.[Nummer] [ItemNo], l.[Leverandørs varenr_] [SupplierItemNo]
, cast(l.[Antal] as money) [Quantity]
, cast(l.[Antal] - isnull(c.[Settled Quantity],0) as money) [UnsettledQuantity]
, cast((case when c.[Settled Quantity] is null then 1 else 0 end) as bit) [RowNew]
from [EW$Købsfakturalinje] l
left outer join [EW$Lds_ReportGenerator_Ledger] c
	on c.[LedgerType] = 1 --Purchase
	and c.[Document No_] = l.[Bilagsnummer] 
	and c.[Line No_] = l.[Linjenr_]
inner join [EW$Købsfakturahoved] h
	on h.[Nummer] = l.[Bilagsnummer]
where isnull(c.[Settled Quantity],0) < l.[Antal]
and ([[WHERE]])
order by h.[Bogføringsdato]
";

        /// <summary>
        /// Runs the SQL text exactly as given, with no parameters.
        /// </summary>
        public static List<CreditorMountingReportPurchase> Query(string sql)
        {
            using (var conn = Connection.DB)
            {
                var data=conn.Query<CreditorMountingReportPurchase>(sql);
                return data.ToList();
            }
        }

        public string SupplierItemNo { get; set; }
    }

    public class CreditorMountingReportSale : CreditorMountingReportLine
    {
        /// <summary>
        /// A sales line must also be a Type 2 line with positive Antal in Statistikgruppe 4. Its
        /// invoice must have a later line in Statistikgruppe 8 whose Antal is at least as large.
        /// Unlike the purchase template, there is no order by.
        /// </summary>
        public const string SqlTemplate = @"
select h.Nummer [DocumentNo], l.LinieNr [LineNo]
, h.[Afsendelsesdato] [ShipmentDate], h.Kundenr [CustomerNo]
, l.Nummer [ItemNo], cast(l.[Antal] as money) [Quantity], v.[Beskrivelse] [Description]
, cast(l.[Antal] - isnull(c.[Settled Quantity],0) as money) [UnsettledQuantity]
, cast((case when c.[Settled Quantity] is null then 1 else 0 end) as bit) [RowNew]
from [EW$Salgsfakturalinie] l
left outer join [EW$Lds_ReportGenerator_Ledger] c
	on c.[LedgerType] = 0 --Sale
	and c.[Document No_] = l.[Bilagsnr] 
	and c.[Line No_] = l.[LinieNr]
inner join [EW$Salgsfakturahoved] h
	on h.[Nummer] = l.[Bilagsnr]
inner join [EW$Vare] v
	on v.[Nummer] = l.[Nummer]
inner join [EW$Debitor] d
	on d.[Nummer] = l.[Kundenr]
where isnull(c.[Settled Quantity],0) < l.[Antal]
and l.[Type] = 2
and l.[Antal] > 0
and ([[WHERE]])
and l.[Statistikgruppe] = 4
and exists(
	select null 
	from [EW$Salgsfakturalinie] ll 
	where ll.[Bilagsnr] = l.[Bilagsnr]
	and ll.[Statistikgruppe] = 8
	and ll.[LinieNr] > l.[LinieNr]
	and ll.[Antal] >= l.[Antal])
";
        public static List<CreditorMountingReportSale> Query(string sql)
        {
            using (var conn = Connection.DB)
            {
                var data=conn.Query<CreditorMountingReportSale>(sql);
                return data.ToList();
            }
        }

        public DateTime ShipmentDate { get; set; }

        public string CustomerNo { get; set; }

        public string Description { get; set; }
    }
}
