/*
 * The report's rows list is created empty in the constructor, so the builder can append rows
 * directly.
 */
using System.Collections.Generic;

namespace Reports.Business.WelratixPerStatGroup
{
    public class Report:JALLATRAReport.Report
    {
        public Report()
        {
            ReportRows=new List<ReportRow>();
        }

        public List<ReportRow> ReportRows { get; set; }
    }
}
