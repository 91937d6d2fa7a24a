/*
 * Converts between DayOfWeek and DayNumberOfWeek; Sunday is mapped by name, and every other day is
 * cast, so it relies on the two enums sharing underlying values.
 */
using System;

namespace RalvaZo.Models.Data
{
    [Obsolete("deprecated, No longer needed, used in NordazaTM")]
    public class DayNumberOfWeekUtil
    {
        public DayNumberOfWeek ToDayNumberOfWeek(DayOfWeek d)
        {
            if (d == DayOfWeek.Sunday) return DayNumberOfWeek.Sunday;
            else return (DayNumberOfWeek)d;
        }

        public DayOfWeek ToDayOfWeek(DayNumberOfWeek d)
        {
            if (d == DayNumberOfWeek.Sunday) return DayOfWeek.Sunday;
            else return (DayOfWeek)d;
        }
    }
}
