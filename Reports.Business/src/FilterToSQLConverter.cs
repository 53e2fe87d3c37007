using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lds.SmartFiltering.ToSQL
{
    /// <summary>
    /// Turns a user's filter text into a SQL condition on one field. Callers run the SQL text with
    /// no parameters, so every value is written as a quoted literal.
    /// </summary>
    public static class FilterToSQLConverter
    {
        /// <summary>
        /// Alternatives are split on the separator and ORed. "a..b" is a range with both ends
        /// included, and either end may be left open. In a string field "*" is a wildcard; in a
        /// DateTime field the values are yyyy-MM-dd dates and each takes in its whole day. Empty
        /// text gives an empty string.
        /// </summary>
        public static string Convert(string filter, string fieldName, Type fieldType, string separator)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return string.Empty;

            var isDate = fieldType == typeof(DateTime);
            var conditions = filter
                .Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(p => convertValue(p, fieldName, isDate));
            return "(" + string.Join(" OR ", conditions) + ")";
        }

        /// <summary>
        /// A range's two bounds are ANDed; AND binds before OR, so they need no parentheses among
        /// the alternatives. A single date is the range of that one day.
        /// </summary>
        private static string convertValue(string value, string fieldName, bool isDate)
        {
            var range = value.IndexOf("..", StringComparison.Ordinal);
            if (range < 0 && !isDate)
            {
                if (value.Contains('*'))
                    return $"{fieldName} LIKE {literal(value.Replace('*', '%'), false, false)}";
                return $"{fieldName} = {literal(value, false, false)}";
            }

            var from = range < 0 ? value : value.Substring(0, range).Trim();
            var to = range < 0 ? value : value.Substring(range + 2).Trim();
            var bounds = new List<string>();
            if (from.Length > 0)
                bounds.Add($"{fieldName} >= {literal(from, isDate, false)}");
            if (to.Length > 0)
                bounds.Add(isDate ? $"{fieldName} < {literal(to, true, true)}" : $"{fieldName} <= {literal(to, false, false)}");
            return string.Join(" AND ", bounds);
        }

        /// <summary>
        /// A date is checked and written back as yyyy-MM-dd, or as the day after when nextDay is
        /// set; single quotes are doubled so the value stays inside its literal.
        /// </summary>
        private static string literal(string value, bool isDate, bool nextDay)
        {
            if (isDate)
            {
                var date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                value = date.AddDays(nextDay ? 1 : 0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
            return "'" + value.Replace("'", "''") + "'";
        }
    }
}
