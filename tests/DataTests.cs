/*
 * Checks the data-layer lookups, queries and saves against the rows that StandInDatabase inserts.
 * Every class in the "database" collection shares that one fixture, so rows written by the
 * creditor test's saves stay in the file for the rest of the run.
 */
using System;
using System.Linq;
using Reports.Data;
using Xunit;

namespace Reports.Tests
{
    [Collection("database")]
    public class DataTests
    {
        [Fact]
        public void Lookups_ReadHeadsAndDebtorByNumber()
        {
            var invoice = InvoiceHead.GetSingle("I2");
            Assert.Equal(("D1", "Alpha", new DateTime(2026, 1, 10)), (invoice.CustomerNo, invoice.CustomerName, invoice.TransactionDate));
            var creditmemo = CreditmemoHead.GetSingle("C1");
            Assert.Equal(("D1", new DateTime(2026, 1, 15)), (creditmemo.CustomerNo, creditmemo.TransactionDate));
            var debtor = Debtor.GetSingle("D2");
            Assert.Equal(("Beta", "G1", "B-2"), (debtor.DebtorName, debtor.DebtorPriceGroup, debtor.AccountNo));
        }

        [Fact]
        public void MountingReportLine_KeepsOnlyInvoicesWithAMountingItem()
        {
            // The condition keeps only the March invoices. Of these, only M1 has a MOUNT1 line, so
            // N1 and N2 drop out, and both of M1's lines come back in line order.
            var lines = MountingReportLine.Query(MountingReportLine.SqlTemplate.Replace("[[WHERE]]", "l.Afsendelsesdato < '2026-04-01'"));
            Assert.Equal(new[] { ("M1", "TYRE1", 4m), ("M1", "MOUNT1", 4m) }, lines.Select(p => (p.DocumentNo, p.ItemNo, p.Quantity)));
            Assert.Equal(new DateTime(2026, 3, 2), lines[0].ShipmentDate);
        }

        [Fact]
        public void CreditorMounting_SavesSettledQuantityUntilTheLineDropsOut()
        {
            var purchaseSql = CreditorMountingReportPurchase.SqlTemplate.Replace("[[WHERE]]", "1=1");
            // Before any save, the line is new and its whole quantity of 8 is unsettled.
            var purchase = Assert.Single(CreditorMountingReportPurchase.Query(purchaseSql));
            Assert.Equal(("P1", 10000, "SUP-T1", 8m, 8m, true), (purchase.DocumentNo, purchase.LineNo, purchase.SupplierItemNo, purchase.Quantity, purchase.UnsettledQuantity, purchase.RowNew));

            purchase.UnsettledQuantity = 3;
            purchase.RowUpdated = true;
            // Because RowUpdated is set, this save stores 3 as unsettled, and the row read back is
            // no longer new.
            CreditorMountingReportLine.Save(purchase);
            purchase = Assert.Single(CreditorMountingReportPurchase.Query(purchaseSql));
            Assert.Equal((3m, false), (purchase.UnsettledQuantity, purchase.RowNew));

            // purchase is now the object re-read above, and RowUpdated is not set on it. This save
            // therefore leaves the stored 3 in place.
            purchase.UnsettledQuantity = 0;
            CreditorMountingReportLine.Save(purchase);
            Assert.Equal(3m, Assert.Single(CreditorMountingReportPurchase.Query(purchaseSql)).UnsettledQuantity);

            // With the flag set, saving 0 unsettled makes the line drop out of the query entirely.
            purchase.RowUpdated = true;
            CreditorMountingReportLine.Save(purchase);
            Assert.Empty(CreditorMountingReportPurchase.Query(purchaseSql));

            // The sale side keeps its own ledger rows: the purchase above settles none of it.
            var saleSql = CreditorMountingReportSale.SqlTemplate.Replace("[[WHERE]]", "1=1");
            // S1 has tyre lines at 10000 and 30000. Only 10000, the line followed by a MOUNT1
            // line, is listed, with all 4 unsettled.
            var sale = Assert.Single(CreditorMountingReportSale.Query(saleSql));
            Assert.Equal(("S1", 10000, "D3", "Tyre", new DateTime(2026, 5, 4), 4m, true), (sale.DocumentNo, sale.LineNo, sale.CustomerNo, sale.Description, sale.ShipmentDate, sale.UnsettledQuantity, sale.RowNew));
            sale.UnsettledQuantity = 1;
            sale.RowUpdated = true;
            CreditorMountingReportLine.Save(sale);
            sale = Assert.Single(CreditorMountingReportSale.Query(saleSql));
            Assert.Equal((1m, false), (sale.UnsettledQuantity, sale.RowNew));
        }

        [Fact]
        public void OldStockReportLine_DatesTheStockLeftFromBeforeTheCutOff()
        {
            // The expected 6 equals OLD1's stock of 10 less the 4 posted after the cut-off. The
            // date is that of OLD1's earliest entry. NEW1's only entry falls after the cut-off, so
            // NEW1 does not appear.
            var line = Assert.Single(OldStockReportLine.Query("V1", new DateTime(2025, 12, 31)));
            Assert.Equal(("OLD1", 501, "C-OLD1", 10m, 6m, new DateTime(2025, 1, 10)),
                (line.ItemNo, line.ItemId, line.CreditorItemNo, line.Stock, line.OldStock, line.PostingDate));
        }
    }
}
