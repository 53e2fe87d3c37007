/*
 * Everything is built at construction. Period invoices and credit memos are loaded into
 * _documents, and a separate year-to-date set comes from 1 January of To's year. Account numbers
 * from the debtor list are copied onto matching documents, and debtors with no documents get an
 * empty stand-alone invoice. The documents are then grouped by customer number into one ReportRow
 * each. Each row's lines are grouped by report item type and passed to buildReportRow, and the
 * year-to-date sums are taken from the second set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    /// <summary>
    /// Builds the whole report in the constructor: one row per debtor of the price group, split
    /// into OE Shop (transaction type "80"), EW (all other types) and campaign (BOM) figures.
    /// </summary>
    public class ReportBuilder
    {
        /// <summary>
        /// Holds the period invoices and credit memos. buildReportData changes these objects by
        /// setting account numbers, and adds placeholder invoices to the list.
        /// </summary>
        private List<DocumentBase> _documents;
        public string DebtorPriceGroup { get; }
        public DateTime From { get; }
        public DateTime To { get; }

        public ReportBuilder(string debtorPriceGroup, DateTime from, DateTime to)
        {
            DebtorPriceGroup = debtorPriceGroup;
            From = from;
            To = to;
            // Must run last, because loading reads the group and dates set just above.
            buildReportData();
        }

        public Report Report { get; private set; }

        private void buildReportData()
        {
            Report = new Report();

            // Cast is needed because a List<Invoice> cannot be used as a List<DocumentBase>.
            // Credit memos can then be appended with AddRange.
            _documents = Invoice.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, From, To)
                        .Cast<DocumentBase>().ToList();
            _documents.AddRange(Creditmemo.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, From, To));

            // Year to date is loaded on its own, from 1 January of To's year, so a From later in
            // the year does not cut it short.
            var ytdDocuments = Invoice.LoadListForDebtorPriceGroupYTD(DebtorPriceGroup, To)
                        .Cast<DocumentBase>().ToList();
            ytdDocuments.AddRange(Creditmemo.LoadListForDebtorPriceGroupYTD(DebtorPriceGroup, To));

            var debtors = Debtor.GetRowsForPriceGroup(DebtorPriceGroup);
            // Scans every document once per debtor. A document whose customer is not in this
            // debtor list keeps no account number but still gets its own row below.
            foreach (var deb in debtors)
            {
                foreach (var p in _documents.Where(p => p.CustomerNo == deb.DebtorNo))
                {
                    p.CustomerAccountNo = deb.AccountNo;
                }
            }

            // A debtor without documents in the period still gets a row.
            foreach (var deb in debtors.Where(deb => _documents.All(p => p.CustomerNo != deb.DebtorNo)))
            {
                // The placeholder has no lines, so its period figures stay zero. Its year-to-date
                // figures are still summed from ytdDocuments.
                _documents.Add(new Invoice {CustomerNo = deb.DebtorNo, CustomerName = deb.DebtorName, CustomerAccountNo = deb.AccountNo, Lines = new List<DocumentLine>()});
            }

            // Keys are unique because they come from GroupBy. Row order follows each customer
            // number's first appearance: invoices first, then credit memos, then placeholders.
            var transactionsPerDebtor = _documents.GroupBy(p => p.CustomerNo).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var t in transactionsPerDebtor)
            {
                var first = t.Value.First();
                // The name comes from the first document. The account number comes from the first
                // document that has one, and is null if none do.
                var debtorAccountNo = t.Value.FirstOrDefault(p => !string.IsNullOrEmpty(p.CustomerAccountNo))?.CustomerAccountNo;
                var row = new ReportRow {DebtorNo = t.Key, DebtorName = first.CustomerName, DebtorAccountNo = debtorAccountNo};

                // Lines of type Unknown are dropped here, so they count toward no column and no
                // total.
                var itemTypes = t.Value.SelectMany(p => p.Lines).Where(p => p.ReportItemType != DocumentLine.ReportItemTypes.Unknown)
                        .GroupBy(p => p.ReportItemType);
                foreach (var itemType in itemTypes)
                {
                    // Each item type reaches buildReportRow once per row. This is why the per-type
                    // fields can be assigned rather than added to.
                    buildReportRow(itemType.Key, itemType.ToList(), row);
                }

                // BOM lines stay out of year to date, as they stay out of the quantities.
                var ytdLines = ytdDocuments.Where(p => p.CustomerNo == t.Key).SelectMany(p => p.Lines)
                        .Where(p => p.ReportItemType != DocumentLine.ReportItemTypes.Unknown && p.ReportItemType != DocumentLine.ReportItemTypes.BomItem)
                        .ToList();
                // For example, year-to-date lines of type "80" with amount 500 and of type "20"
                // with amount 300 give YTDWelratixAmount 500 and YTDOtherAmount 300. A null type
                // counts as other.
                row.YTDWelratixAmount = ytdLines.Where(q => q.TransactionType == "80").Sum(p => p.LineAmount);
                row.YTDOtherAmount = ytdLines.Where(q => q.TransactionType != "80").Sum(p => p.LineAmount);
                row.WelratixQtyYTD = ytdLines.Where(q => q.TransactionType == "80").Sum(p => p.Qty);
                row.OtherQtyYTD = ytdLines.Where(q => q.TransactionType != "80").Sum(p => p.Qty);

                Report.ReportRows.Add(row);
            }
        }

        /// <summary>
        /// Sets one item type's figures on the row and adds them to its totals. BOM lines are
        /// campaign lines: they count only toward the campaign amount and quantity.
        /// </summary>
        private static void buildReportRow(DocumentLine.ReportItemTypes itemType, List<DocumentLine> lines, ReportRow row)
        {
            // The early return keeps BOM figures out of the per-type columns and out of the OE
            // Shop and EW totals.
            if (itemType == DocumentLine.ReportItemTypes.BomItem)
            {
                row.CampaignAmount += lines.Sum(p => p.LineAmount);
                row.CampaignQtyTotal += lines.Sum(p => p.Qty);
                return;
            }

            // For example, AlloyRim lines with qty 4 and amount 1000 of type "80", and qty 2 and
            // amount 400 of type "10", set WelratixQtyAlloyRim 4 and OtherQtyAlloyRim 2. They then
            // add 4 and 2 to the quantity totals, and 1000 and 400 to the amount totals.
            var welratixLines = lines.Where(q => q.TransactionType == "80").ToList();
            var otherLines = lines.Where(q => q.TransactionType != "80").ToList();
            var welratixQty = welratixLines.Sum(p => p.Qty);
            var otherQty = otherLines.Sum(p => p.Qty);
            var welratixAmount = welratixLines.Sum(p => p.LineAmount);
            var otherAmount = otherLines.Sum(p => p.LineAmount);
            switch (itemType)
            {
                case DocumentLine.ReportItemTypes.AlloyRim:
                    row.WelratixQtyAlloyRim = welratixQty;
                    row.OtherQtyAlloyRim = otherQty;
                    row.WelratixAmountAlloyRim = welratixAmount;
                    row.OtherAmountAlloyRim = otherAmount;
                    break;
                case DocumentLine.ReportItemTypes.SteelRim:
                    row.WelratixQtySteelRim = welratixQty;
                    row.OtherQtySteelRim = otherQty;
                    row.WelratixAmountSteelRim = welratixAmount;
                    row.OtherAmountSteelRim = otherAmount;
                    break;
                case DocumentLine.ReportItemTypes.Cobra:
                    row.WelratixQtyCobra = welratixQty;
                    row.OtherQtyCobra = otherQty;
                    row.WelratixAmountCobra = welratixAmount;
                    row.OtherAmountCobra = otherAmount;
                    break;
                case DocumentLine.ReportItemTypes.Tyre:
                    row.WelratixQtyTyre = welratixQty;
                    row.OtherQtyTyre = otherQty;
                    row.WelratixAmountTyre = welratixAmount;
                    row.OtherAmountTyre = otherAmount;
                    break;
                case DocumentLine.ReportItemTypes.Mountings:
                    row.WelratixQtyMountings = welratixQty;
                    row.OtherQtyMountings = otherQty;
                    row.WelratixAmountMountings = welratixAmount;
                    row.OtherAmountMountings = otherAmount;
                    break;
                case DocumentLine.ReportItemTypes.TPMS:
                    row.WelratixQtyTPMS = welratixQty;
                    row.OtherQtyTPMS = otherQty;
                    row.WelratixAmountTPMS = welratixAmount;
                    row.OtherAmountTPMS = otherAmount;
                    break;
                // Any type not listed returns before the totals, so it is neither shown nor
                // summed.
                default:
                    return;
            }

            // The totals accumulate with += across all item types of the same row.
            row.WelratixAmount += welratixAmount;
            row.OtherAmount += otherAmount;
            row.WelratixQtyTotal += welratixQty;
            row.OtherQtyTotal += otherQty;
        }
    }
}
