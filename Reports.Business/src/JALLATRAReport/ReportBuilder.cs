/*
 * Builds the per-customer report for one debtor price group as soon as it is constructed. It loads
 * invoices and then credit memos from the start of the load range up to To, fills in account
 * numbers from the price group's debtor list, and adds an empty placeholder invoice for each
 * debtor with no documents. It then groups the documents by customer and their lines by report
 * item type. buildReportRow turns each item-type group into period and year-to-date quantities and
 * amounts on the customer's row, split into the Welratix and Other sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.Data;

namespace Reports.Business.JALLATRAReport
{
    public class ReportBuilder
    {
        private List<DocumentBase> _documents;

        /// <summary>
        /// The properties must be set before buildReportData runs, because it reads them. Report is
        /// complete when the constructor returns.
        /// </summary>
        public ReportBuilder(string debtorPriceGroup, DateTime from, DateTime to)
        {
            DebtorPriceGroup = debtorPriceGroup;
            From = from;
            To = to;
            buildReportData();
        }

        public string DebtorPriceGroup { get; }
        public DateTime From { get; }
        public DateTime To { get; }
        public Report Report { get; private set; }

        private void buildReportData()
        {
            Report = new Report();

            // Credit notes are appended after the invoices, so grouping by customer keeps each
            // customer's invoices ahead of their credits. Loading starts at 1 January of To's year
            // (or From, if earlier) for the year-to-date figures; the period figures keep to From..To.
            var loadFrom = From < new DateTime(To.Year, 1, 1) ? From : new DateTime(To.Year, 1, 1);
            // For example, From in March and To in May of one year loads from 1 January. From in
            // the previous November loads from that November.
            _documents =
                Invoice.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, loadFrom, To)
                    .Cast<DocumentBase>()
                    .ToList();
            _documents.AddRange(Creditmemo.LoadListForDebtorPriceGroupInDaterange(DebtorPriceGroup, loadFrom, To));

            //Find acconut numbers (since some documents are missing these)
            var debtors = Debtor.GetRowsForPriceGroup(DebtorPriceGroup);
            // Every document whose CustomerNo matches a debtor of the group gets that debtor's
            // account number, replacing any value it had. Documents of customers outside the list
            // keep their own.
            foreach (var debtor in debtors)
            {
                foreach (var document in _documents.Where(p => p.CustomerNo == debtor.DebtorNo))
                {
                    document.CustomerAccountNo = debtor.AccountNo;
                }
            }

            //find debtors without documents
            foreach (
                var singleDebtor in debtors.Where(deb => _documents.All(p => p.CustomerNo != deb.DebtorNo))
                )
            {
                // A debtor with no documents since loadFrom still gets a row, with every quantity
                // and amount zero.
                _documents.Add(new Invoice
                {
                    CustomerNo = singleDebtor.DebtorNo,
                    CustomerName = singleDebtor.DebtorName,
                    CustomerAccountNo = singleDebtor.AccountNo,
                    Lines = new List<DocumentLine>() //add an empty line list to ensure the report will make a row
                });
            }

            //organise data by debtor
            var data = _documents
                .GroupBy(p => p.CustomerNo)
                .ToList()
                .ToDictionary(p => p.Key, p => p.ToList());

            //Iterate it and make a row, for each, by item type
            foreach (var documentsForDebtorNo in data)
            {
                var firstDocument = documentsForDebtorNo.Value.FirstOrDefault();
                if (firstDocument == null)
                {
                    continue;
                }

                var debNo = documentsForDebtorNo.Key;
                var debName = firstDocument.CustomerName;
                // The account number is taken from the first document that has a non-empty one,
                // and it stays null if none has.
                var debAccountNo =
                    documentsForDebtorNo.Value.FirstOrDefault(p => !string.IsNullOrEmpty(p.CustomerAccountNo))?
                        .CustomerAccountNo;

                // Each document's lines are grouped by report item type, the Unknown groups are
                // dropped, and the groups are regrouped across documents. As a result, each type
                // maps to all of the customer's lines of that type; for example, two invoices with
                // alloy rim lines give one AlloyRim entry holding both.
                var itemTypeDictionary =
                    documentsForDebtorNo.Value.SelectMany(p => p.Lines.GroupBy(q => q.ReportItemType))
                        .Where(p => p.Key != DocumentLine.ReportItemTypes.Unknown)
                        .GroupBy(p => p.Key)
                        .ToDictionary(p => p.Key, p => p.SelectMany(q => q.ToList()));

                var row = new ReportRow
                {
                    DebtorNo = debNo,
                    DebtorName = debName,
                    DebtorAccountNo = debAccountNo
                };
                foreach (var itemType in itemTypeDictionary)
                {
                    buildReportRow(itemType, row);
                }
                // A row is added for each customer, even when every line is Unknown and all its
                // figures stay zero.
                Report.ReportRows.Add(row);
            }
        }

        /// <summary>
        /// Lines with transaction type "80" are counted on the Welratix side and all other lines on the
        /// Other side.
        /// </summary>
        private void buildReportRow(KeyValuePair<DocumentLine.ReportItemTypes, IEnumerable<DocumentLine>> itemType, ReportRow row)
        {
            // The period filter checks only TransactionDate >= From, while the year-to-date
            // filters below also check <= To.
            var welratixLines = itemType.Value.Where(q => q.TransactionType == "80" && q.TransactionDate >= From).ToList();
            var otherLines = itemType.Value.Where(q => q.TransactionType != "80" && q.TransactionDate >= From).ToList();

            var welratixQty = welratixLines.Sum(p => p.Qty);
            var otherQty = otherLines.Sum(p => p.Qty);

            // Quantities are assigned, not added, since each item type reaches this method once
            // per row. For example, alloy rim lines of type "80" with 4 units for 2000, and of
            // another type with 2 units for 900, give WelratixQtyAlloyRim 4 and OtherQtyAlloyRim
            // 2, and add 2000 and 900 to the two amounts.
            switch (itemType.Key)
            {
                case DocumentLine.ReportItemTypes.AlloyRim:
                    row.WelratixQtyAlloyRim = welratixQty;
                    row.OtherQtyAlloyRim = otherQty;
                    break;
                case DocumentLine.ReportItemTypes.SteelRim:
                    row.WelratixQtySteelRim = welratixQty;
                    row.OtherQtySteelRim = otherQty;
                    break;
                case DocumentLine.ReportItemTypes.Cobra:
                    row.WelratixQtyCobra = welratixQty;
                    row.OtherQtyCobra = otherQty;
                    break;
                case DocumentLine.ReportItemTypes.Tyre:
                    row.WelratixQtyTyre = welratixQty;
                    row.OtherQtyTyre = otherQty;
                    break;
                case DocumentLine.ReportItemTypes.Mountings:
                    row.WelratixQtyMountings = welratixQty;
                    row.OtherQtyMountings = otherQty;
                    break;
                case DocumentLine.ReportItemTypes.TPMS:
                    row.WelratixQtyTPMS = welratixQty;
                    row.OtherQtyTPMS = otherQty;
                    break;
                // BOM lines add to the period amounts only and then return, so they count toward
                // no quantity and no year-to-date figure.
                case DocumentLine.ReportItemTypes.BomItem:
                    row.WelratixAmount += welratixLines.Sum(p => p.LineAmount);
                    row.OtherAmount += otherLines.Sum(p => p.LineAmount);
                    return;
                default:
                    return;
            }
            row.WelratixAmount += welratixLines.Sum(p => p.LineAmount);
            row.OtherAmount += otherLines.Sum(p => p.LineAmount);

            row.WelratixQtyTotal += welratixQty;
            row.OtherQtyTotal += otherQty;

            // Year to date runs from 1 January of To's year through To. When From lies in an
            // earlier year, the period figures therefore include lines that the YTD figures leave
            // out.
            var yearStart = new DateTime(To.Year, 1, 1);
            var welratixLinesYtd = itemType.Value.Where(q => q.TransactionType == "80" && q.TransactionDate >= yearStart && q.TransactionDate <= To).ToList();
            var otherLinesYtd = itemType.Value.Where(q => q.TransactionType != "80" && q.TransactionDate >= yearStart && q.TransactionDate <= To).ToList();

            var welratixTotalQtyYtd = welratixLinesYtd.Sum(p => p.Qty);
            var otherTotalQtyYtd = otherLinesYtd.Sum(p => p.Qty);

            var ytdWelratixAmount = welratixLinesYtd.Sum(p => p.LineAmount);
            var ytdOtherAmount = otherLinesYtd.Sum(p => p.LineAmount);

            row.YTDWelratixAmount += ytdWelratixAmount;
            row.YTDOtherAmount += ytdOtherAmount;
            row.WelratixQtyYTD += welratixTotalQtyYtd;
            row.OtherQtyYTD += otherTotalQtyYtd;
        }
    }
}
