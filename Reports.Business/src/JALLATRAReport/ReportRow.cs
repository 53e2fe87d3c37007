/*
 * Holds one customer's period and year-to-date figures. ToString gives them as a single line of
 * text, with each amount and quantity total beside its YTD value.
 */
namespace Reports.Business.JALLATRAReport
{
    /// <summary>
    /// One customer's figures. The Welratix fields come from lines with transaction type "80" and the
    /// Other fields from every other line.
    /// </summary>
    public class ReportRow
    {
        public string DebtorNo { get; set; }
        public string DebtorAccountNo { get; set; }
        public string DebtorName { get; set; }

        /// <summary>
        /// Period amounts include BOM item lines, which add to no quantity field.
        /// </summary>
        public decimal WelratixAmount { get; set; }
        public decimal OtherAmount { get; set; }
        /// <summary>
        /// The YTD amounts and quantities count lines from 1 January of the report's end year up to
        /// its end date, without BOM items.
        /// </summary>
        public decimal YTDWelratixAmount { get; set; }
        public decimal YTDOtherAmount { get; set; }

        public decimal WelratixQtyAlloyRim { get; set; }
        public decimal WelratixQtySteelRim { get; set; }
        public decimal WelratixQtyCobra { get; set; }
        public decimal WelratixQtyTyre { get; set; }
        public decimal WelratixQtyMountings { get; set; }
        public decimal WelratixQtyTPMS { get; set; }
        /// <summary>
        /// Each QtyTotal is the sum of that side's six item-type quantities.
        /// </summary>
        public decimal WelratixQtyTotal { get; set; }
        public decimal WelratixQtyYTD { get; set; }

        public decimal OtherQtyAlloyRim { get; set; }
        public decimal OtherQtySteelRim { get; set; }
        public decimal OtherQtyCobra { get; set; }
        public decimal OtherQtyTyre { get; set; }
        public decimal OtherQtyMountings { get; set; }
        public decimal OtherQtyTPMS { get; set; }
        public decimal OtherQtyTotal { get; set; }
        public decimal OtherQtyYTD { get; set; }

        public override string ToString()
        {
            return
                $"Deb:{DebtorNo}, WELRATIXAmount/YTD:{WelratixAmount}/{YTDWelratixAmount}, WELRATIXQtyTotal/YTD:{WelratixQtyTotal}/{WelratixQtyYTD}, OtherAmount/YTD:{OtherAmount}/{YTDOtherAmount}, OtherQtyTotal/YTD:{OtherQtyTotal}/{OtherQtyYTD}";
        }
    }
}
