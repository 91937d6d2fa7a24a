/*
 * Parses and prints number ranges written as min~max.
 */
using RalvaZo.Models.Extensions;

namespace RalvaZo.Models.Data
{
	public static class RangeExt
	{
		public static Range<double> ParseNumberRange(this string rangeString)
		{
			var rng = rangeString.Trim().Split(Range<double>.cSplitter);
			// The text must split into exactly two parts: "1.5~3" gives Min 1.5 and Max 3, while
			// "5" or "1~2~3" throws IsInvalid.
			if (2 != rng.Length) throw MsgCode.IsInvalid.TryGetException(rangeString);
			return new Range<double>(rng[0].ToNumber().Value, rng[1].ToNumber().Value);
		}
	}

	public class Range<T>
	{
		public const char cSplitter = '~';
		public T Min { get; }
		public T Max { get; }

		public Range(T min, T max)
		{
			Min = min;
			Max = max;
		}

		public override string ToString() => string.Format("{0}{1}{2}", Min, Range<double>.cSplitter, Max);
	}
}
