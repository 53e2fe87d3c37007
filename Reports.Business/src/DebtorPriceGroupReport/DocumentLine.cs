/*
 * Holds one item line of an invoice or credit memo and maps its statistics group to a report item
 * type, using the item type as well for group 5. The mapping runs on the first read of
 * ReportItemType and is kept in a field, with Undefined meaning not yet computed.
 */
namespace Reports.Business.DebtorPriceGroupReport
{
    public class DocumentLine
    {
        /// <summary>
        /// Statistics groups 1 to 4 and 8 map to members with the same number, and group 7 maps to
        /// BomItem (-2). Undefined (0) serves as the not-yet-computed marker.
        /// </summary>
        public enum ReportItemTypes
        {
            BomItem = -2,
            Unknown = -1,
            Undefined = 0,
            AlloyRim = 1,
            SteelRim = 2,
            Cobra = 3,
            Tyre = 4,
            Mountings = 8,
            TPMS = 5
        }

        private ReportItemTypes _reportItemTypes;

        public string ItemNo { get; set; }
        public decimal Qty { get; set; }
        public decimal LineAmount { get; set; }
        public int StatisticsGroup { get; set; }

        public string ItemType { get; set; }

        public ReportItemTypes ReportItemType
        {
            //Handled like this b.c. the value should only be calculated once, this is apt, because of the LINQ ToList() garuantee
            get
            {
                // Every branch below stores a value other than Undefined, so the switch runs at
                // most once. Changing StatisticsGroup or ItemType after the first read does not
                // change the result.
                if (_reportItemTypes == ReportItemTypes.Undefined)
                {
                    switch (StatisticsGroup)
                    {
                        case 1:
                            _reportItemTypes = ReportItemTypes.AlloyRim;
                            break;
                        case 2:
                            _reportItemTypes = ReportItemTypes.SteelRim;
                            break;
                        case 3:
                            _reportItemTypes = ReportItemTypes.Cobra;
                            break;
                        case 4:
                            _reportItemTypes = ReportItemTypes.Tyre;
                            break;
                        case 7:
                            _reportItemTypes = ReportItemTypes.BomItem; // BOM
                            break;
                        case 8:
                            _reportItemTypes = ReportItemTypes.Mountings;
                            break;
                        case 5: //Mounting material has the same statistics group, determine if it is TPMS or not
                            // The string compare is exact and case-sensitive. Group 5 with item
                            // type "TPMS" gives TPMS, while "tpms" or any other item type gives
                            // Unknown.
                            _reportItemTypes = ItemType == "TPMS" ? ReportItemTypes.TPMS : ReportItemTypes.Unknown;
                            break;
                        default:
                            _reportItemTypes = ReportItemTypes.Unknown;
                            break;
                    }
                }
                return _reportItemTypes;
            }
        }
    }
}
