/*
 * Looks up items by number in a static cache holding every row of ew$vare. The cache is filled on
 * the first GetSingle call and not reloaded afterwards.
 */
using Lds.DataConn;
using Dapper;
using System.Linq;
using System.Collections.Generic;
namespace Reports.Data
{
    public class Item
    {
        static Dictionary<string, Item> _cache= null;

        const string sqlCache = @"select Nummer ItemNo, Statistikgruppe StatisticsGroup, Varetype ItemType
from ew$vare v";
        public static Item GetSingle(string no)
        {
            if (_cache == null)
            {
                using (var conn = Connection.DB)
                {
                    // If two rows share an item number, ToDictionary throws and the cache stays
                    // null, so the next call tries again.
                    _cache = conn.Query<Item>(sqlCache).ToDictionary(p => p.ItemNo, p => p);
                }
            }
            return _cache.ContainsKey(no) ? _cache[no] : null;
        }

        public string ItemNo { get; set; }

        public int StatisticsGroup { get; set; }

        public string ItemType { get; set; }
    }
}
