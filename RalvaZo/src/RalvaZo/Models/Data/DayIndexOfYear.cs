/*
 * Records a date's weekday, its year and its zero-based day index within the year, e.g. 3 February
 * gives 33; both dates are set to noon before subtracting.
 */
using System;

namespace RalvaZo.Models.Data
{
    [Obsolete("deprecated, No longer needed, used in NordazaTM")]
    public class DayIndexOfYear
    {
        public DayOfWeek DayOfWeek { get; }
        public int Year { get; }
        public int DayIndex { get; }

        public DayIndexOfYear(DateTime dt)
        {
            DayOfWeek = dt.DayOfWeek;
            Year = dt.Year;
            DayIndex = (new DateTime(dt.Year, dt.Month, dt.Day, 12, 0, 0) - new DateTime(dt.Year, 1, 1, 12, 0, 0)).Days;
        }
    }
}
