using System;

namespace RalvaZo.Models.Data
{
    /// <summary>
    /// Zero-based ISO 8601 week of a year: weeks start on Monday and week 0 holds 4 January, so
    /// 1 January 2021 (a Friday) is in the last week of 2020.
    /// </summary>
    [Obsolete("deprecated, No longer needed, used in NordazaTM")]
    public class WeekIndexOfYear
    {
        public int Year { get; }
        public int WeekIndex { get; }
        public DateTime DateMonday { get; }

        public WeekIndexOfYear(DateTime dt)
        {
            DateMonday = GetMonday(dt);
            // The week belongs to the year of its Thursday.
            Year = DateMonday.AddDays(3).Year;
            WeekIndex = (DateMonday - GetMonday(new DateTime(Year, 1, 4))).Days / 7;
        }

        public WeekIndexOfYear(int year) : this(new DateTime(year, 1, 4))
        {
        }

        /// <summary>
        /// Counts weekIndex weeks on from firstWeek; an index past the last week runs into the next
        /// year.
        /// </summary>
        public WeekIndexOfYear(WeekIndexOfYear firstWeek, int weekIndex) : this(firstWeek.DateMonday.AddDays(7 * weekIndex))
        {
        }

        private static DateTime GetMonday(DateTime dt) => dt.Date.AddDays(-(((int)dt.DayOfWeek + 6) % 7));
    }
}
