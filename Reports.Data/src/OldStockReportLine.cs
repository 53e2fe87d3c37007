/*
 * Builds old-stock lines for one source number from the items and two dictionaries of ledger
 * entries keyed by item number. findOldStock subtracts the first dictionary's quantities from the
 * item's stock to get the remaining old stock. findOldStockPurchDate then walks the second
 * dictionary's entries to find the one that uses up that remainder, and that entry's date goes on
 * the line.
 */
using Lds.DataConn;
using System;
using Dapper;
using System.Collections.Generic;
namespace Reports.Data
{
    public class OldStockReportLine
    {
        public static List<OldStockReportLine> Query(string sourceNo, DateTime maxPostingDate)
        {
            var items = OldStockReportItem.Query(sourceNo);
            var stockData = OldStockReportItemLedger.QueryOldStock(sourceNo, maxPostingDate);
            var purchDateData = OldStockReportItemLedger.QueryPurchDate(sourceNo, maxPostingDate);

            var lines = new List<OldStockReportLine>();
            foreach (var item in items)
            {
                var row = new OldStockReportLine
                {
                    ItemId = item.AltItemId,
                    ItemNo = item.ItemNo,
                    CreditorItemNo = item.CreditorItemNo,
                    Stock = item.Stock,
                };
                // Items missing from the purchase-date data are never reported, whatever their
                // stock.
                if (purchDateData.ContainsKey(item.ItemNo))
                {
                    int oldStockCount = item.Stock;
                    // Without stock entries, the whole stock counts as old.
                    if (stockData.ContainsKey(item.ItemNo)) oldStockCount = findOldStock(stockData[item.ItemNo], item);
                    if (oldStockCount > 0)
                    {
                        DateTime? postingDate = findOldStockPurchDate(purchDateData[item.ItemNo], oldStockCount);
                        if (postingDate != null)
                        {
                            row.OldStock = oldStockCount;
                            row.PostingDate = postingDate.Value;
                            lines.Add(row);
                        }
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// Subtracts quantities in list order and stops once the running value reaches zero or
        /// below, so the result can be negative and is then dropped by the caller. For example,
        /// stock 10 with quantities 3 and 4 gives 3.
        /// </summary>
        static int findOldStock(List<OldStockReportItemLedger> itemOldStock, OldStockReportItem item)
        {
            var oldstock = item.Stock;
            foreach (var p in itemOldStock)
            {
                oldstock -= p.Quantity;
                if (oldstock <= 0) break;
            }
            return oldstock;
        }

        /// <summary>
        /// For 3 with quantities 2 and 5, the running count reaches -4 at the second entry, whose
        /// date is returned. If the entries sum to less than the count, null is returned and the
        /// item is left out.
        /// </summary>
        static DateTime? findOldStockPurchDate(List<OldStockReportItemLedger> itemPurchDates, int oldStockCount)
        {
            var oldStock = oldStockCount;
            foreach (var p in itemPurchDates)
            {
                oldStock -= p.Quantity;
                if (oldStock <= 0) return p.PostingDate;
            }
            return null;
        }




        public int ItemId { get; set; }
        public string ItemNo { get; set; }
        public string CreditorItemNo { get; set; }
        public DateTime PostingDate { get; set; }

        public decimal Stock { get; set; }

        public decimal OldStock { get; set; }
    }
}
