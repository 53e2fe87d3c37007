/*
 * Creates a new SQLite file in the temp folder and points the static Connection at it through
 * SqliteSqlServerFactory. It then runs both schema scripts and inserts every row the tests read.
 * Through DatabaseCollection, xUnit builds it once before the first test of the "database"
 * collection and disposes it after the last. Because Connection's settings are static, all code in
 * the process uses this file from then on, and every test sees the same rows, including those
 * another test has saved.
 */
using System;
using System.IO;
using System.Linq;
using Dapper;
using Lds.DataConn;
using Microsoft.Data.Sqlite;
using SqlServerStandIn;
using Xunit;

namespace Reports.Tests
{
    /// <summary>
    /// One stand-in database for all tests, made from both schema files and filled with the rows
    /// every test needs: Item.GetSingle caches the item table once per process.
    /// </summary>
    public class StandInDatabase : IDisposable
    {
        /// <summary>
        /// A new Guid for each fixture gives every run its own file, so rows left by an earlier run
        /// whose file was not deleted never show up.
        /// </summary>
        readonly string _file = Path.Combine(Path.GetTempPath(), $"reports-{Guid.NewGuid():N}.db");

        public StandInDatabase()
        {
            Connection.Factory = SqliteSqlServerFactory.Instance;
            Connection.ConnectionString = "Data Source=" + _file;
            // Dapper's Execute opens the closed connection itself, and that first open creates the
            // file.
            using var conn = Connection.DB;
            // Both schema files are read from the working directory and run as a single command
            // text.
            conn.Execute(File.ReadAllText("ErpSchema.sql") + File.ReadAllText("ReportGeneratorLedger.sql"));

            // D1 and D2 share price group G1, and D3 is in G3.
            insert("EW$Debitor", "Nummer,Navn,DebitorPrisGruppe,VoresKontonr",
                R("D1", "Alpha", "G1", "A-1"), R("D2", "Beta", "G1", "B-2"), R("D3", "Gamma", "G3", "C-3"));
            // Every item is inserted with Skjules and Spærret set to 0.
            insert("EW$Vare", "Nummer,Beskrivelse,Statistikgruppe,Varetype,AlternativtVarenr,Varebogføringsgruppe,Producent,Skjules,Spærret",
                R("ALU1", "Alloy rim", 1, "FÆLG", "101", "HANDEL", "Rial", 0, 0),
                R("STEEL1", "Steel rim", 2, "FÆLG", "102", "HANDEL", "Rial", 0, 0),
                R("COBRA1", "Cobra", 3, "FÆLG", "103", "HANDEL", "Rial", 0, 0),
                R("TYRE1", "Tyre", 4, "DÆK", "104", "HANDEL", "Conti", 0, 0),
                R("TPMS1", "Sensor", 5, "TPMS", "105", "HANDEL", "Huf", 0, 0),
                R("MAT1", "Valve", 5, "MAT", "106", "HANDEL", "Huf", 0, 0),
                R("BOM1", "Wheel set", 7, "BOM", "107", "HANDEL", "Rial", 0, 0),
                R("MOUNT1", "Mounting", 8, "SERVICE", "108", "HANDEL", "EW", 0, 0),
                R("OLD1", "Old tyre", 4, "DÆK", "501", "HANDEL", "Conti", 0, 0),
                R("NEW1", "New tyre", 4, "DÆK", "502", "HANDEL", "Conti", 0, 0),
                R("SV1", "Stock 1", 1, "FÆLG", "601", "HANDEL", "Rial", 0, 0),
                R("SV2", "Stock 2", 1, "FÆLG", "602", "HANDEL", "Rial", 0, 0),
                R("SV3", "Stock 3", 1, "FÆLG", "603", "HANDEL", "Rial", 0, 0),
                R("SV4", "Stock 4", 1, "FÆLG", "604", "HANDEL", "Rial", 0, 0));

            // Price group G1: D1 has an invoice of last year, two of this year and a credit memo;
            // D2 has no documents.
            insert("EW$Salgsfakturahoved", "Nummer,Kundenr,Kundenavn,Bogføringsdato,Afsendelsesdato",
                R("I0", "D1", "Alpha", D(2026, 1, 2), D(2026, 1, 2)),
                R("I1", "D1", "Alpha", D(2025, 12, 20), D(2025, 12, 20)),
                R("I2", "D1", "Alpha", D(2026, 1, 10), D(2026, 1, 10)),
                R("S1", "D3", "Gamma", D(2026, 5, 4), D(2026, 5, 4)));
            // Kundenr, Afsendelsesdato and Statistikgruppe are stored on each line as well as
            // being derivable from the head rows. I2's Type 1 line reuses ALU1's number with a
            // different description and Statistikgruppe 0.
            insert("EW$Salgsfakturalinie", "Bilagsnr,LinieNr,Type,Nummer,Beskrivelse,Antal,Nettobeløb,TransaktionsArt,Afsendelsesdato,Kundenr,Statistikgruppe",
                R("I0", 10000, 2, "COBRA1", "Cobra", 2, 120, "80", D(2026, 1, 2), "D1", 3),
                R("I1", 10000, 2, "ALU1", "Alloy rim", 4, 400, "80", D(2025, 12, 20), "D1", 1),
                R("I2", 10000, 2, "ALU1", "Alloy rim", 2, 200, "10", D(2026, 1, 10), "D1", 1),
                R("I2", 20000, 2, "TYRE1", "Tyre", 4, 300, "80", D(2026, 1, 10), "D1", 4),
                R("I2", 30000, 2, "TPMS1", "Sensor", 1, 50, "10", D(2026, 1, 10), "D1", 5),
                R("I2", 40000, 2, "MAT1", "Valve", 3, 30, "10", D(2026, 1, 10), "D1", 5),
                R("I2", 50000, 2, "BOM1", "Wheel set", 1, 25, "10", D(2026, 1, 10), "D1", 7),
                R("I2", 60000, 1, "ALU1", "Freight", 1, 99, "10", D(2026, 1, 10), "D1", 0),
                // March: M1 holds a mounting line, N1 to N3 do not.
                R("M1", 10000, 2, "TYRE1", "Tyre", 4, 300, "10", D(2026, 3, 2), "D3", 4),
                R("M1", 20000, 2, "MOUNT1", "Mounting", 4, 80, "10", D(2026, 3, 2), "D3", 8),
                R("N1", 10000, 2, "TYRE1", "Tyre", 2, 150, "10", D(2026, 3, 5), "D3", 4),
                R("N1", 20000, 2, "ALU1", "Alloy rim", 4, 400, "10", D(2026, 3, 5), "D3", 1),
                R("N2", 10000, 2, "STEEL1", "Steel rim", 4, 200, "10", D(2026, 3, 31), "D3", 2),
                R("N3", 10000, 2, "TYRE1", "Tyre", 1, 75, "10", D(2026, 4, 1), "D3", 4),
                // May: S1's first tyre line is mounted by a later line, its last one is not.
                R("S1", 10000, 2, "TYRE1", "Tyre", 4, 300, "10", D(2026, 5, 4), "D3", 4),
                R("S1", 20000, 2, "MOUNT1", "Mounting", 4, 80, "10", D(2026, 5, 4), "D3", 8),
                R("S1", 30000, 2, "TYRE1", "Tyre", 2, 150, "10", D(2026, 5, 4), "D3", 4));
            // The credit memo C1 for D1 takes back one ALU1 for 100.
            insert("EW$Salgskreditnotahoved", "Nummer,Kundenr,Kundenavn,Bogføringsdato", R("C1", "D1", "Alpha", D(2026, 1, 15)));
            insert("EW$Salgskreditnotalinje", "Bilagsnr,Type,Nummer,Antal,Nettobeløb,TransaktionsArt", R("C1", 2, "ALU1", 1, 100, "10"));

            // P1 and its line of 8 TYRE1 are what the creditor-mounting purchase test reads back
            // and then settles.
            insert("EW$Købsfakturahoved", "Nummer,Bogføringsdato", R("P1", D(2026, 5, 3)));
            insert("EW$Købsfakturalinje", "Bilagsnummer,Linjenr_,Nummer,Leverandørs varenr_,Antal", R("P1", 10000, "TYRE1", "SUP-T1", 8));

            // Old stock from vendor V1 before the cut-off 2025-12-31.
            insert("EW$StockInfo", "ItemNo,AltItemNo,Inventory",
                R("OLD1", "501", 10), R("NEW1", "502", 3), R("SV1", "601", 10), R("SV2", "602", 5), R("SV3", "603", 2), R("SV4", "604", 3));
            // Only OLD1 has a reference of type 2 to V1, and it supplies the creditor item number
            // that the old-stock test expects.
            insert("EW$Varereference", "Varenr_,Varereferencetype,Varereferencetypenr_,Varereferencenr_", R("OLD1", 2, "V1", "C-OLD1"));
            // OLD1 has entries of 6 and 5 from V1 before the old-stock cut-off and 4 after it.
            // NEW1's only entry falls after the cut-off.
            insert("EW$Varepost", "Løbenr,Varenr,Posttype,Positiv,Kildenr,Bogføringsdato,Antal",
                R(1, "OLD1", 0, 1, "V1", D(2025, 1, 10), 6), R(2, "OLD1", 0, 1, "V1", D(2025, 6, 1), 5),
                R(3, "OLD1", 0, 1, "V1", D(2026, 2, 1), 4), R(4, "NEW1", 0, 1, "V1", D(2026, 2, 1), 5),
                // Stock value purchases, with their value entries below.
                R(11, "SV1", 0, 1, "V2", D(2025, 11, 1), 6), R(12, "SV1", 0, 1, "V2", D(2025, 5, 1), 8),
                R(13, "SV2", 0, 1, "V2", D(2026, 2, 1), 3), R(14, "SV2", 0, 1, "V2", D(2025, 1, 1), 4),
                R(15, "SV3", 0, 1, "V2", D(2026, 1, 10), 5), R(16, "SV4", 0, 1, "V2", D(2023, 6, 1), 5));
            // Each value entry points by Varepostnr to the Løbenr of a Varepost row inserted above
            // and repeats its posting date.
            insert("EW$Værdipost", "Varepostnr,Bogføringsdato,Forventet kostpris,Kostværdiprenhed",
                R(11, D(2025, 11, 1), 0, 10), R(12, D(2025, 5, 1), 0, 15), R(13, D(2026, 2, 1), 0, 20),
                R(14, D(2025, 1, 1), 0, 10), R(15, D(2026, 1, 10), 0, 10), R(16, D(2023, 6, 1), 0, 8));
        }

        /// <summary>
        /// R only gathers its arguments into an array, so each row reads like an argument list.
        /// </summary>
        static object[] R(params object[] values) => values;

        static DateTime D(int year, int month, int day) => new DateTime(year, month, day);

        /// <summary>
        /// Builds one parameterised insert per table, with parameters named in column order, and
        /// runs it once per row on a single connection. A row with fewer values than columns throws
        /// IndexOutOfRangeException, and values beyond the column count are ignored.
        /// </summary>
        static void insert(string table, string columns, params object[][] rows)
        {
            var names = columns.Split(',');
            // Brackets let names containing spaces and non-ASCII letters through. For example,
            // table T with columns A,B gives "insert into [T] ([A],[B]) values (@p0,@p1)".
            var sql = $"insert into [{table}] ([{string.Join("],[", names)}]) values ({string.Join(",", names.Select((_, i) => "@p" + i))})";
            using var conn = Connection.DB;
            foreach (var row in rows)
            {
                // A new parameter set for each row keeps one row's values from carrying into the
                // next. Names are added without "@", and Dapper matches them to @p0 and so on.
                var parameters = new DynamicParameters();
                for (var i = 0; i < names.Length; i++)
                    parameters.Add("p" + i, row[i]);
                conn.Execute(sql, parameters);
            }
        }

        public void Dispose()
        {
            // Pools are cleared first so that no pooled SQLite connection still holds the file
            // open when it is deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }
    }

    /// <summary>
    /// Binds the collection name used by the test classes to the fixture, so xUnit shares one
    /// StandInDatabase among all of them.
    /// </summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<StandInDatabase>
    {
    }
}
