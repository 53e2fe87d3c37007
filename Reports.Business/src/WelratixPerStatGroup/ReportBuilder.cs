/*
 * Builds a per-debtor report of transaction type "80" versus all other types for a debtor price
 * group, for both the From..To period and the year to date. The constructor does all the work. It
 * loads invoices and credit memos into one list and copies account numbers onto them from the
 * debtor rows. It adds an empty placeholder for each debtor with no documents, groups the
 * documents by customer, and lets buildReportRow fill one row per customer, one item type at a
 * time. The range is fixed at construction, and Report is ready as soon as the constructor
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Business.DebtorPriceGroupReportPerStatGroup;
using Reports.Data;

namespace Reports.Business.WelratixPerStatGroup
{
    public class ReportBuilder
    {
        /// <summary>
        /// Invoices and credit memos held together as their base type; filled once by
        /// buildReportData and read only within it.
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
            // This must run after the three properties are assigned, because buildReportData reads
            // DebtorPriceGroup, From and To.
            buildReportData();
        }

        public Report Report { get; private set; }

        private void buildReportData()
        {
            Report = new Report();

            // transactions (invoices and creditmemos), from 1 January of To's year (or From, if
            // earlier) for the year-to-date figures; the period figures keep to From..To.
            var loadFrom = From < new DateTime(To.Year, 1, 1) ? From : new DateTime(To.Year, 1, 1);
            // The cast lets credit memos be added to the same list as invoices.
            _documents = Invoice.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, loadFrom, To)
                        .Cast<DocumentBase>().ToList();
            _documents.AddRange(Creditmemo.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, loadFrom, To));

            // Each debtor's AccountNo is copied onto every document with a matching CustomerNo.
            // Documents whose customer is not among these debtors keep a null account number.
            var debtors = Debtor.GetRowsForPriceGroup(DebtorPriceGroup);
            foreach (var deb in debtors)
            {
                foreach (var p in _documents.Where(p => p.CustomerNo == deb.DebtorNo))
                {
                    p.CustomerAccountNo = deb.AccountNo;
                }
            }

            // ensure there is a report row for eceryone 
            foreach (var deb in debtors.Where(deb => _documents.All(p => p.CustomerNo != deb.DebtorNo)))
            {
                // The placeholder has empty Lines and a default TransactionDate, so it yields a
                // row with zero figures. Only its customer number, name and account number reach
                // the report.
                _documents.Add(new Invoice {CustomerNo = deb.DebtorNo, CustomerName = deb.DebtorName, CustomerAccountNo = deb.AccountNo, Lines = new List<DocumentLine>()});
            }

            // Each customer number gets one dictionary entry and so one report row, however many
            // invoices and credit memos it has.
            var transactionsPerDebtor = _documents.GroupBy(p => p.CustomerNo).ToList().ToDictionary(p => p.Key, p => p.ToList());

            foreach (var t in transactionsPerDebtor)
            {
                var first = t.Value.FirstOrDefault();
                if (first == null)
                {
                    continue;
                }
                var debtorNo = t.Key;
                // The name is taken from the first document in the customer's group, whether that
                // is a real document or a placeholder.
                var debtorName = first.CustomerName;
                // The first non-empty account number in the group is used. If documents carry
                // null, null and then "A1", the row gets "A1"; if none has one, it gets null.
                var debtorAccountNo = t.Value.FirstOrDefault(p=>!string.IsNullOrEmpty(p.CustomerAccountNo))?.CustomerAccountNo;


                // Lines of all the customer's documents are grouped by report item type, with
                // Unknown dropped, and then merged across documents. Two invoices that each have
                // Tyre lines therefore give one Tyre entry holding all those lines, and each type
                // reaches buildReportRow once.
                var itemTypes = t.Value.SelectMany(p => p.Lines.GroupBy(q => q.ReportItemType)).Where(p=>p.Key != DocumentLine.ReportItemTypes.Unknown).GroupBy(p => p.Key)
                         .ToDictionary(p => p.Key, p => p.SelectMany(q => q.ToList()));

                var row = new ReportRow {DebtorNo = debtorNo, DebtorName = debtorName, DebtorAccountNo = debtorAccountNo};

                foreach (var itemType in itemTypes)
                {
                    // Each call sets its own category fields but adds into the shared total and
                    // year-to-date fields, so the totals build up across item types.
                    buildReportRow(itemType, row);
                }

                Report.ReportRows.Add(row);
            }
        }

        /// <summary>
        /// Splits one item type's lines into transaction type "80" and everything else. For
        /// example, lines of 4 and -1 under "80" and 2 otherwise give welratixQty 3 and otherQty 2.
        /// </summary>
        private void buildReportRow(KeyValuePair<DocumentLine.ReportItemTypes, IEnumerable<DocumentLine>> itemType, ReportRow row)
        {
            // The period sums check only the lower bound From; the upper bound is the To passed to
            // the loaders.
            var welratixLines = itemType.Value.Where(q => q.TransactionType == "80" && q.TransactionDate >= From).ToList();
            var otherLines = itemType.Value.Where(q => q.TransactionType != "80" && q.TransactionDate >= From).ToList();
            var welratixQty = welratixLines.Sum(p => p.Qty);
            var otherQty = otherLines.Sum(p => p.Qty);
            var welratixAmount = welratixLines.Sum(p => p.LineAmount);
            var otherAmount = otherLines.Sum(p => p.LineAmount);
            // Category fields are assigned, not added to, because each item type is passed once
            // per row.
            switch (itemType.Key)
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
                // BomItem lines add only to the period amount totals; they get no quantities, no
                // category fields and no year-to-date figures.
                case DocumentLine.ReportItemTypes.BomItem:
                    row.WelratixAmount += welratixLines.Sum(p => p.LineAmount);
                    row.OtherAmount += otherLines.Sum(p => p.LineAmount);
                    break;
                // These types leave the row untouched.
                case DocumentLine.ReportItemTypes.Unknown:
                case DocumentLine.ReportItemTypes.Undefined:
                case DocumentLine.ReportItemTypes.BomTyre:
                case DocumentLine.ReportItemTypes.BomWheel:
                    return;
                default:
                    return;
            }
            if (itemType.Key == DocumentLine.ReportItemTypes.BomItem)
            {
                return;
            }

            // For a row with "80" amounts of 100 on AlloyRim and 50 on Tyre, WelratixAmount ends
            // at 150.
            row.WelratixAmount += welratixLines.Sum(p => p.LineAmount);
            row.OtherAmount += otherLines.Sum(p => p.LineAmount);

            row.WelratixQtyTotal += welratixQty;
            row.OtherQtyTotal += otherQty;

            // Year to date runs from 1 January of To's year to To.
            var ytdStart =new DateTime(To.Year, 1,1);
            // Year-to-date lines are bounded on both sides. Because loading began at the earlier
            // of From and 1 January, every line in this window is present. For From 1 March and To
            // 31 May, the period uses lines from 1 March on, and the year to date uses 1 January
            // to 31 May.
            var welratixLinesYtd = itemType.Value.Where(q => q.TransactionType == "80" && q.TransactionDate>=ytdStart && q.TransactionDate <=To).ToList();
            var otherLinesYtd = itemType.Value.Where(q => q.TransactionType != "80" && q.TransactionDate >= ytdStart && q.TransactionDate <= To).ToList();
            var welratixQtyYTD = welratixLinesYtd.Sum(p => p.Qty);
            var otherQtyYTD = otherLinesYtd.Sum(p => p.Qty);
            var welratixAmountYTD = welratixLinesYtd.Sum(p => p.LineAmount);
            var otherAmountYTD = otherLinesYtd.Sum(p => p.LineAmount);

            // Year-to-date amounts and quantities add into the row's shared totals; the
            // per-category fields hold only period figures.
            row.YTDWelratixAmount += welratixAmountYTD;
            row.YTDOtherAmount += otherAmountYTD;

            row.WelratixQtyYTD += welratixQtyYTD;
            row.OtherQtyYTD += otherQtyYTD;
        }
    }
}
