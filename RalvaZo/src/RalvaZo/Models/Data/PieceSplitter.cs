/*
 * Defines five delimiter characters, MLevel1, MLevel2 and Level1 to Level3. Each is paired with a
 * $C(...) text form and with that text wrapped in commas, for building query strings.
 */
namespace RalvaZo.Models.Data
{
	public class PieceSplitter
	{
		public const char MLevel1 = '§';
		public const char MLevel2 = 'ÿ';
		public const char Level1 = '\x7f';
		public const char Level2 = '\x1b';
		public const char Level3 = '\x8';

		public const string MLevel1MChar = "$C(167)";
		public const string MLevel2MChar = "$C(255)";
		public const string Level1MChar = "$C(127)";
		public const string Level2MChar = "$C(27)";
		public const string Level3MChar = "$C(8)";

		public const string MLevel1CommaMChar = ",$C(167),";
		public const string MLevel2CommaMChar = ",$C(255),";
		public const string Level1CommaMChar = ",$C(127),";
		public const string Level2CommaMChar = ",$C(27),";
		public const string Level3CommaMChar = ",$C(8),";
	}
}
