/*
 * Represents one item line of an invoice or credit memo, with its quantity, amount and item
 * attributes. It classifies the line into a report item type, computed from the statistics group
 * on first read and cached afterwards.
 */
using System;

namespace Reports.Business.JALLATRAReport
{
    public class DocumentLine
    {
        /// <summary>
        /// Undefined is 0, the default value of the backing field, so it also serves as the "not
        /// yet computed" marker for the cache.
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
            TPMS = 5,
            BomTyre = -3,
            BomWheel = -4,
        }
        public string ItemNo { get; set; }
        public decimal Qty { get; set; }
        public decimal LineAmount { get; set; }
        public int StatisticsGroup { get; set; }
        public string ItemType { get; set;}
        public string TransactionType { get; set; }
        public DateTime TransactionDate { get; set; }

        /// <summary>
        /// This field starts as Undefined and keeps the first classification. The getter never
        /// stores Undefined, so it computes the value only once, and later changes to
        /// StatisticsGroup or ItemType are not reflected.
        /// </summary>
        private ReportItemTypes _reportItemTypes;
        public ReportItemTypes ReportItemType
        {
            get
            {
                // simple caching
                if (_reportItemTypes != ReportItemTypes.Undefined) return _reportItemTypes;

                // Groups 1–4 and 8 map directly and group 7 becomes BomItem. Group 5 becomes TPMS
                // only when ItemType is exactly "TPMS", and every other value becomes Unknown. For
                // example, group 5 with ItemType "Tyre" gives Unknown.
                switch (StatisticsGroup)
                {
                    case 1: _reportItemTypes = ReportItemTypes.AlloyRim;
                        break;
                    case 2: _reportItemTypes = ReportItemTypes.SteelRim;
                        break;
                    case 3: _reportItemTypes = ReportItemTypes.Cobra;
                        break;
                    case 4:
                            _reportItemTypes = ReportItemTypes.Tyre;
                        break;
                    case 7:
                        _reportItemTypes = ReportItemTypes.BomItem;
                        break;
                    case 8:
                        _reportItemTypes = ReportItemTypes.Mountings;
                        break;
                    default:
                        if (StatisticsGroup == 5 && this.ItemType == "TPMS")
                        {
                            _reportItemTypes = ReportItemTypes.TPMS;
                            break;
                        }
                        _reportItemTypes = ReportItemTypes.Unknown;
                        break;
                }
                return _reportItemTypes;
            }
        }
    }

}
