namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    /// <summary>
    /// The per-category row of WelratixPerStatGroup, with the campaign (BOM) lines' own amount and
    /// quantity.
    /// </summary>
    public class ReportRow : WelratixPerStatGroup.ReportRow
    {
        public decimal CampaignAmount { get; set; }

        public decimal CampaignQtyTotal { get; set; }
    }
}
