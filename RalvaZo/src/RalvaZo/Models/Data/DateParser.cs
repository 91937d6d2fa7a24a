/*
 * Parses short date text in three stages, using the invariant culture and allowing surrounding
 * whitespace: a bare day, then day and month, then day, month and four-digit year. The first two
 * stages fill the missing parts from the current date, and only the last throws a FormatException
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RalvaZo.Models.Data
{
    public class DateParser
    {
        public DateParser()
        {
        }

        private DateTime ParseExact(string s, string[] formats)
        {
            return DateTime.ParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
        }

        private bool TryParseExact(string s, string[] formats, out DateTime dt)
        {
            return DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt);
        }

        public DateTime Parse(string s)
        {
            DateTime dt;
            // A day alone takes the current year and month; a day the month lacks, such as 31 in a
            // 30-day month, makes the constructor throw, and dt is passed to Ex.Try as the result
            // for that case.
            if (TryParseExact(s, new[] { "%d", "dd" }, out dt))
            {
                return Ex.Try(() =>
                {
                    var now = DateTime.Now;
                    return new DateTime(now.Year, now.Month, dt.Day);
                }, dt);
            }
            // The empty separator lets digits run together, e.g. 2512 gives 25 December of the
            // current year.
            var separators = new[] { ".", "-", "/", "" };
            var formats1 = new List<string>();
            foreach (var pattern in new[] { "d{0}M", "dd{0}M", "d{0}MM", "dd{0}MM" })
                foreach (var ch in separators)
                    formats1.Add(string.Format(pattern, ch));
            if (TryParseExact(s, formats1.ToArray(), out dt))
            {
                return Ex.Try(() =>
                {
                    return new DateTime(DateTime.Now.Year, dt.Month, dt.Day);
                }, dt);
            }
            var formats2 = new List<string>();
            foreach (var pattern in new[] { "d{0}M{0}yyyy", "dd{0}M{0}yyyy", "d{0}MM{0}yyyy", "dd{0}MM{0}yyyy" })
                foreach (var ch in separators)
                    formats2.Add(string.Format(pattern, ch));
            return ParseExact(s, formats2.ToArray());
        }
    }
}
