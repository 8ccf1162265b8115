// Stand-in for the maker's shared library RALVOVIA.CoreLib (not in the repo): conversions the
// programs call. GetDate reads the dates feeds carry: RFC-822 (RSS pubDate, "Tue, 10 Jun 2003
// 04:00:00 GMT") and ISO-8601/W3C-DTF (Atom, dc:date, "2003-12-13T18:30:02Z"); the result is local
// time.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace RALVOVIA.CoreLib
{
    public static class ConvertUtil
    {
        private static readonly Regex Rfc822 = new Regex(
            @"^\s*(?:[A-Za-z]{3,},?\s*)?(\d{1,2})\s+([A-Za-z]{3,})\.?\s+(\d{2,4})\s+(\d{1,2}):(\d{2})(?::(\d{2}))?\s*([A-Za-z]+|[+-]\d{4}|[+-]\d{2}:\d{2})?\s*$");

        private static readonly Regex Iso8601 = new Regex(
            @"^\s*(\d{4})(?:-(\d{2})(?:-(\d{2})(?:[T\s](\d{2}):(\d{2})(?::(\d{2})(?:[.,](\d+))?)?\s*(Z|[+-]\d{2}(?::?\d{2})?)?)?)?)?\s*$");

        private static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

        /// <summary>Parses an RFC-822 or ISO-8601 date; throws FormatException for anything else.</summary>
        public static DateTime GetDate(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            Match m = Iso8601.Match(value);
            if (m.Success)
            {
                int month = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1;
                int day = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 1;
                DateTime d = new DateTime(int.Parse(m.Groups[1].Value), month, day,
                    Int(m.Groups[4]), Int(m.Groups[5]), Int(m.Groups[6]));
                if (m.Groups[7].Success)
                    d = d.AddTicks((long)(double.Parse("0." + m.Groups[7].Value, CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond));
                return m.Groups[8].Success ? ToLocal(d, Offset(m.Groups[8].Value)) : d;
            }

            m = Rfc822.Match(value);
            if (m.Success)
            {
                string monthName = m.Groups[2].Value.Substring(0, 3).ToLowerInvariant();
                int month = Array.IndexOf(Months, monthName) + 1;
                if (month == 0)
                    throw new FormatException("Unknown month in date: " + value);
                int year = int.Parse(m.Groups[3].Value);
                if (year < 100)
                    year += (year < 50) ? 2000 : 1900;
                DateTime d = new DateTime(year, month, int.Parse(m.Groups[1].Value),
                    int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value), Int(m.Groups[6]));
                return m.Groups[7].Success ? ToLocal(d, Offset(m.Groups[7].Value)) : d;
            }

            // Last chance: the forms .NET reads by itself.
            return DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>True when the text is a whole or decimal number.</summary>
        public static bool IsNumeric(string value)
        {
            double d;
            return value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static int Int(Group g)
        {
            return g.Success ? int.Parse(g.Value) : 0;
        }

        private static DateTime ToLocal(DateTime d, TimeSpan offset)
        {
            return DateTime.SpecifyKind(d - offset, DateTimeKind.Utc).ToLocalTime();
        }

        private static TimeSpan Offset(string zone)
        {
            if (zone[0] == '+' || zone[0] == '-')
            {
                string digits = zone.Substring(1).Replace(":", "");
                TimeSpan t = new TimeSpan(int.Parse(digits.Substring(0, 2)), digits.Length >= 4 ? int.Parse(digits.Substring(2, 2)) : 0, 0);
                return zone[0] == '-' ? t.Negate() : t;
            }
            switch (zone.ToUpperInvariant())
            {
                case "EST": return TimeSpan.FromHours(-5);
                case "EDT": return TimeSpan.FromHours(-4);
                case "CST": return TimeSpan.FromHours(-6);
                case "CDT": return TimeSpan.FromHours(-5);
                case "MST": return TimeSpan.FromHours(-7);
                case "MDT": return TimeSpan.FromHours(-6);
                case "PST": return TimeSpan.FromHours(-8);
                case "PDT": return TimeSpan.FromHours(-7);
                default: return TimeSpan.Zero; // Z, UT, GMT and military zones are taken as UTC
            }
        }
    }
}
