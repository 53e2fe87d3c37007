/*
 * Holds report data: a Report owns a list of ReportRow objects, each carrying document, shipment
 * date, customer, item, description and quantity values.
 */
using System.Collections.Generic;
using Reports.Data;
using System.Data.SqlClient;
using System;

namespace Reports.Business.NotMountingReport
{
    public class Report
    {
        public List<ReportRow> ReportRows { get; set; }

        public Report()
        {
            // Starts empty so callers can add rows at once, though the public setter can still
            // replace the list.
            ReportRows = new List<ReportRow>();
        }
    }

    public class ReportRow
    {
        public string DocumentNo { get; set; }
        public DateTime ShipmentDate { get; set; }
        public string CustomerNo { get; set; }
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }

        public override string ToString()
        {
            // Pairs each property name with its value, separated by commas; the date and quantity
            // use current-culture formatting.
            return string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}, {10}: {11}", "DocumentNo", DocumentNo, "ShipmentDate", ShipmentDate, "CustomerNo", CustomerNo, "ItemNo", ItemNo, "Description", Description, "Quantity", Quantity);
        }
    }
}
