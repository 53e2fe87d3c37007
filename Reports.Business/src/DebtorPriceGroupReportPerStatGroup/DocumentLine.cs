/*
 * Adds nothing to JALLATRAReport.DocumentLine; gives this namespace its own line type.
 */
namespace Reports.Business.DebtorPriceGroupReportPerStatGroup
{
    public class DocumentLine : JALLATRAReport.DocumentLine
    {
    }
}
