/*
 * Keeps a selected year and week number as one pair in a SharedEventValue and derives the selected
 * week from it. Setting Year or WeekNumber replaces the whole pair. The Changed handler then
 * rebuilds FirstWeekOfYear and WeekNumberOfYearSelected, raises property notices for both numbers,
 * invokes CalendarWeekChangedHandler, and writes the pair back through UpdateCalendarWeek. The
 * handler must be attached before the first value is set.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using System;
using System.Runtime.CompilerServices;

namespace RalvaZo.Models.Utils
{
    [Obsolete("deprecated, No longer needed, used in NordazaTM")]
    public class CalendarWeek : NotifyItem
    {
        public Action CalendarWeekChangedHandler;
        /// <summary>
        /// Counts Mondays between the week starts of this year and the next, giving 52 or 53.
        /// </summary>
        public int WeekCount => (new WeekIndexOfYear(Year + 1).DateMonday - new WeekIndexOfYear(Year).DateMonday).Days / 7;
        /// <summary>
        /// Each setter builds a new pair that keeps the other half from the current value, so
        /// editing either number goes through the same Changed path.
        /// </summary>
        public int Year
        {
            get => YearAndWeekNumber.Value.Year;
            set => YearAndWeekNumber.Value = new YearAndWeek
            {
                Year = value,
                WeekNumber = WeekNumber
            };
        }
        public int WeekNumber
        {
            get => YearAndWeekNumber.Value.WeekNumber;
            set => YearAndWeekNumber.Value = new YearAndWeek
            {
                Year = Year,
                WeekNumber = value
            };
        }
        /// <summary>
        /// Starts at the current year and is replaced each time the pair changes.
        /// </summary>
        WeekIndexOfYear FirstWeekOfYear = new WeekIndexOfYear(DateTime.Now.Year);
        public WeekIndexOfYear WeekNumberOfYearSelected { get; private set; } = new WeekIndexOfYear(DateTime.Now);

        private readonly SharedEventValue<YearAndWeek> YearAndWeekNumber = new SharedEventValue<YearAndWeek>();

        public CalendarWeek()
        {
            YearAndWeekNumber.Changed += () =>
            {
                FirstWeekOfYear = new WeekIndexOfYear(Year);
                // Week numbers are 1-based while indexes are 0-based.
                WeekNumberOfYearSelected = new WeekIndexOfYear(FirstWeekOfYear, WeekNumber - 1);

                NotifyPropertyChanged(nameof(Year));
                NotifyPropertyChanged(nameof(WeekNumber));
                CalendarWeekChangedHandler?.Invoke();
                // Sets the same value again, which may raise Changed once more depending on
                // SharedEventValue.
                UpdateCalendarWeek(WeekNumberOfYearSelected);
            };
            // The handler is already subscribed here, so this initial set from today's date can
            // reach it.
            UpdateCalendarWeek(WeekNumberOfYearSelected);
        }

        public void UpdateCalendarWeek(WeekIndexOfYear wiOfYear)
        {
            YearAndWeekNumber.Value = new YearAndWeek
            {
                Year = wiOfYear.Year,
                WeekNumber = wiOfYear.WeekIndex + 1
            };
        }
        public void UpdateCalendarWeek(DateTime dt)
        {
            UpdateCalendarWeek(new WeekIndexOfYear(dt));
        }
        /// <summary>
        /// Holds both numbers so that one assignment changes them together.
        /// </summary>
        struct YearAndWeek
        {
            public int Year;
            public int WeekNumber;
        }
    }
}
