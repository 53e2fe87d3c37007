/*
 * Exposes JALLATRAReport.DocumentLine under this namespace without adding members.
 */
using Reports.Data;

namespace Reports.Business.WelratixPerStatGroup
{
	public class DocumentLine : JALLATRAReport.DocumentLine
	{
	}
}
