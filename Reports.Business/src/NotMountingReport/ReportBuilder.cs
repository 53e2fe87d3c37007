/*
 * Turns seven filter strings into one SQL WHERE clause, runs the not-mounting query once and
 * copies its lines into a Report, all inside the constructor. Each filter is converted against a
 * fixed column. Blank results are dropped, and the rest are joined with AND and put in place of
 * the query template's [[WHERE]] marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lds.SmartFiltering.ToSQL;
using Reports.Data;

namespace Reports.Business.NotMountingReport {
    public class ReportBuilder {
        public string FilterDate { get; set; }
        public string FilterDebtorPriceGroup { get; set; }
        public string FilterManufacturer { get; set; }
        public string FilterItemType { get; set; }
        public string FilterTyreSize { get; set; }
        public string FilterItemNo { get; set; }
        public string FilterDebtorNo { get; set; }

        /// <summary>
        /// The report is built here, so Report is complete when construction returns. Setting the
        /// filter properties afterwards does not rebuild it.
        /// </summary>
        public ReportBuilder(
            string filterDate,
            string filterDebtorPriceGroup,
            string filterManufacturer,
            string filterItemType,
            string filterTyreSize,
            string filterItemNo,
            string filterDebtorNo)
        {
            FilterDate = filterDate;
            FilterDebtorPriceGroup = filterDebtorPriceGroup;
            FilterManufacturer = filterManufacturer;
            FilterItemType = filterItemType;
            FilterTyreSize = filterTyreSize;
            FilterItemNo = filterItemNo;
            FilterDebtorNo = filterDebtorNo;

            buildReportData();
        }

        public Report Report { get; private set; }

        private void buildReportData() {
            Report = new Report();

            var filters = new List<string>();
            // Only the date filter is converted as DateTime. The other six columns are converted
            // as text.
            filters.Add(FilterToSQLConverter.Convert(FilterDate, "l.Afsendelsesdato", typeof(DateTime), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterDebtorPriceGroup, "d.Debitorprisgruppe", typeof(string), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterManufacturer, "v.Producent", typeof(string), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterItemType, "v.VareType", typeof(string), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterTyreSize, "v.DækStr", typeof(string), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterItemNo, "v.Nummer", typeof(string), "|"));
            filters.Add(FilterToSQLConverter.Convert(FilterDebtorNo, "d.Nummer", typeof(string), "|"));

            // Blank fragments are dropped so that no empty term enters the AND chain. With only
            // the date and item number filters set, the clause is those two fragments joined by
            // AND.
            var filter = String.Join(" AND ",
                filters.Where(p => !String.IsNullOrWhiteSpace(p)).ToArray());
            // With no filter terms left, 1=1 keeps the WHERE clause valid and leaves the query
            // unfiltered.
            if (String.IsNullOrWhiteSpace(filter))
                filter = "1=1";

            var sql = NotMountingReportLine.SqlTemplate.Replace("[[WHERE]]", filter);

            _rows = NotMountingReportLine.Query(sql);

            // Copies six fields of each queried line into the report's own row type.
            Report.ReportRows = _rows.Select(p => new ReportRow {
                ItemNo          = p.ItemNo,
                CustomerNo      = p.CustomerNo,
                Description     = p.Description,
                DocumentNo      = p.DocumentNo,
                Quantity        = p.Quantity,
                ShipmentDate    = p.ShipmentDate
            }).ToList();
        }

        private List<NotMountingReportLine> _rows;
    }
}
