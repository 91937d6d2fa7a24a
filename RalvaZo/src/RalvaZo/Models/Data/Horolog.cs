using System;
using System.Globalization;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// An M $H value: days since 31.12.1840 (so 1.1.1841 is day 1), a comma, then seconds since
	/// midnight, e.g. "66999,3600" is 8.6.2024 01:00:00.
	/// </summary>
	public struct Horolog
	{
		public static readonly DateTime cDay0 = new DateTime(1840, 12, 31);

		public int Days { get; }
		public int Seconds { get; }

		public Horolog(int days, int seconds)
		{
			Days = days;
			Seconds = seconds;
		}

		public DateTime GetDateTime() => cDay0.AddDays(Days).AddSeconds(Seconds);

		public override string ToString() => Days.ToString(CultureInfo.InvariantCulture) + "," + Seconds.ToString(CultureInfo.InvariantCulture);
	}

	public static class HorologExt
	{
		public static Horolog ToHorolog(this string horolog)
		{
			var parts = horolog?.Trim().Split(',');
			if (parts?.Length != 2
				|| !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var days)
				|| !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var seconds))
				throw MsgCode.IsInvalid.TryGetException(horolog);
			return new Horolog(days, seconds);
		}

		/// <summary>
		/// Fractions of a second are dropped.
		/// </summary>
		public static Horolog GetHorolog(this DateTime dt) => new Horolog((dt.Date - Horolog.cDay0).Days, (int)dt.TimeOfDay.TotalSeconds);
	}
}
