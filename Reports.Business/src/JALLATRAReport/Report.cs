/*
 * Holds the list of report rows together with total and percentage fields. The constructor creates
 * the row list, so rows can be added at once.
 */
using System.Collections.Generic;

namespace Reports.Business.JALLATRAReport
{
    public class Report
    {
        public Report()
        {
            ReportRows = new List<ReportRow>();
        }

        public decimal QtyTotal { get; set; }
        public decimal AmountTotal { get; set; }

        public decimal PercentageAmountWelratix { get; set; }
        public decimal PercentageAmountOther { get; set; }

        public List<ReportRow> ReportRows { get; set; }
    }
}
