namespace Reports.Business.WelratixPerStatGroup
{
    /// <summary>
    /// Per-category figures for transaction type "80" (Welratix) and all other types, as amounts.
    /// </summary>
    public class ReportRow : JALLATRAReport.ReportRow
    {
        public decimal WelratixAmountAlloyRim { get; set; }

        public decimal WelratixAmountSteelRim { get; set; }

        public decimal WelratixAmountCobra { get; set; }

        public decimal WelratixAmountTyre { get; set; }

        public decimal WelratixAmountMountings { get; set; }

        public decimal WelratixAmountTPMS { get; set; }

        /// <summary>
        /// ReportBuilder does not set the Total and YTD amount properties; it writes WelratixAmount,
        /// OtherAmount and the YTD fields declared elsewhere.
        /// </summary>
        public decimal WelratixAmountTotal { get; set; }

        public decimal WelratixAmountYTD { get; set; }

        public decimal OtherAmountAlloyRim { get; set; }

        public decimal OtherAmountSteelRim { get; set; }

        public decimal OtherAmountCobra { get; set; }

        public decimal OtherAmountTyre { get; set; }

        public decimal OtherAmountMountings { get; set; }

        public decimal OtherAmountTPMS { get; set; }

        public decimal OtherAmountTotal { get; set; }

        public decimal OtherAmountYTD { get; set; }
    }
}
