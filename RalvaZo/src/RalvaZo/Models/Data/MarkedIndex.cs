/*
 * Pairs an optional text mark with an IntIndex, writes the pair as "mark:index" and parses that
 * form back by splitting at the last colon.
 */
using System;

namespace RalvaZo.Models.Data
{
	public class MarkedIndex
	{
		public string Mark { get; }
		public IntIndex Index { get; }
		public const char cSplitter = ':';
		public MarkedIndex(string mark, IntIndex index) {
		this.Mark = mark ?? string.Empty;
		this.Index = index;
		}
		public override string ToString() => Mark.AppendIfNotNullOrEmpty(':'.ToString()) + Index.ToString();
	}
	public static class MarkedIndexExt
	{
		public static MarkedIndex ToMarkedIndex(this string markedIndex) {
		// Splitting at the last colon lets the mark contain colons: "a:b:3" gives mark "a:b" and
		// index 3, and text without a colon is parsed entirely as the index.
		int pos = markedIndex.LastIndexOf(MarkedIndex.cSplitter);
		if (pos > -1) return new MarkedIndex(markedIndex.Substring(0, pos), IntIndexExt.ToIndex(markedIndex.Substring(pos + 1), -1));
		else return new MarkedIndex(string.Empty, IntIndexExt.ToIndex(markedIndex, -1));
		}
	}
}
