using System.Globalization;

namespace RalvaZo.Models.Items
{
	/// <summary>
	/// State of one function key from %FUNK: the subscript (type letter and number, e.g. "F6"),
	/// then enabled and checked flags as J/N, e.g. %FUNK("F6")="N"_$C(127)_"J".
	/// </summary>
	public class MdiFKeyInfo : NordazaItem
	{
		public string Key => this[0];
		/// <summary>
		/// 'F', 'X' or another letter; '\0' for an empty subscript.
		/// </summary>
		public char Type => string.IsNullOrEmpty(Key) ? '\0' : Key[0];
		/// <summary>
		/// The number after the type letter, or -2.
		/// </summary>
		public int Id => Key?.Length > 1 && int.TryParse(Key.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : -2;
		/// <summary>
		/// Enabled unless the flag is N.
		/// </summary>
		public bool IsEnabled => DataAsYnAt(1) != false;
		public bool IsChecked => DataAsYnAt(2) == true;

		public MdiFKeyInfo(string[] sa) : base(sa, 3) { }
	}
}
