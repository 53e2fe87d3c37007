using System.Collections.Generic;

namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    /// <summary>
    /// Holds one row per debtor in the price group.
    /// </summary>
    public class Report
    {
        public Report()
        {
            ReportRows = new List<ReportRow>();
        }

        public List<ReportRow> ReportRows { get; set; }
    }
}
