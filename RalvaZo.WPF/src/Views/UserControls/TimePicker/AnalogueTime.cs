using System;

namespace RalvaZo.WPF.Views.UserControls.TimePicker
{
    /// <summary>
    /// Time of day to the minute as read on a 12-hour clock face. The default value is 12:00 AM.
    /// </summary>
    public struct AnalogueTime : IEquatable<AnalogueTime>
    {
        private const int cMinutesPerDay = 24 * 60;

        /// <summary>
        /// Minutes since midnight, 0 to 1439.
        /// </summary>
        private readonly int rMinutes;

        /// <summary>
        /// 1 to 12.
        /// </summary>
        public int Hour => (rMinutes / 60 + 11) % 12 + 1;
        public int Minute => rMinutes % 60;
        public Meridiem Meridiem => rMinutes < cMinutesPerDay / 2 ? Meridiem.AM : Meridiem.PM;

        /// <summary>
        /// Seconds are dropped and whole days ignored, so 25:30 gives 1:30 AM.
        /// </summary>
        public AnalogueTime(TimeSpan time)
        {
            rMinutes = ((int)Math.Floor(time.TotalMinutes) % cMinutesPerDay + cMinutesPerDay) % cMinutesPerDay;
        }

        /// <summary>
        /// hour is read modulo 12, so 12 and 0 both stand for the hour after midnight or noon.
        /// </summary>
        public AnalogueTime(int hour, int minute, Meridiem meridiem)
            : this(new TimeSpan(hour % 12 + (Meridiem.PM == meridiem ? 12 : 0), minute, 0))
        {
        }

        public TimeSpan ToTimeSpan() => TimeSpan.FromMinutes(rMinutes);

        public bool Equals(AnalogueTime other) => rMinutes == other.rMinutes;
        public override bool Equals(object obj) => obj is AnalogueTime other && Equals(other);
        public override int GetHashCode() => rMinutes;
        public static bool operator ==(AnalogueTime a, AnalogueTime b) => a.Equals(b);
        public static bool operator !=(AnalogueTime a, AnalogueTime b) => !a.Equals(b);
    }

    public static class TimeSpanExt
    {
        /// <summary>
        /// Hours and minutes of the day, e.g. "09:05".
        /// </summary>
        public static string ToTimeString(this TimeSpan time) => time.ToString(@"hh\:mm");
    }
}
