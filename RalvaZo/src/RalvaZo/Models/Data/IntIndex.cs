using System.Collections;
using System.Globalization;
using System.Linq;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// A zero-based index; negative values are invalid. Converts to and from int implicitly.
	/// </summary>
	public struct IntIndex
	{
		public static readonly IntIndex Invalid = new IntIndex(-1);
		/// <summary>
		/// Icon of a new desktop item in the image set (the table icon).
		/// </summary>
		public static readonly IntIndex NewCol = new IntIndex(6);

		public int Value { get; }
		public bool IsValid => Value >= 0;

		public IntIndex(int value) => Value = value;

		public bool IsValidFor(int count) => IsValid && Value < count;

		public bool IsValidFor(IEnumerable items) => IsValidFor(items is ICollection c ? c.Count : items?.Cast<object>().Count() ?? 0);

		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

		public static implicit operator int(IntIndex index) => index.Value;

		public static implicit operator IntIndex(int value) => new IntIndex(value);
	}

	public static class IntIndexExt
	{
		public static IntIndex ToIndex(this int value) => new IntIndex(value);

		/// <summary>
		/// Text that is not a whole number, e.g. "" or "1.5", gives def.
		/// </summary>
		public static IntIndex ToIndex(this string text, int def)
		{
			return int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : def;
		}

		/// <summary>
		/// Takes an IntIndex, an int or the text of a number; anything else is Invalid.
		/// </summary>
		public static IntIndex ConvertToIndex(this object value)
		{
			return value is IntIndex index ? index : value is int i ? i : (value?.ToString()).ToIndex(IntIndex.Invalid);
		}
	}
}
