/*
 * Wraps a string array with an integer index, giving bounds-checked access to the pieces and
 * formatting with them.
 */
using System;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items {
	public class IndexedPiecesItem : IIndex {

		private readonly String[] Pieces;

		public int Index { get; }
		/// <summary>
		/// Returns null for an index that IsValidFor rejects against Pieces, instead of throwing.
		/// </summary>
		public string this[int index] { get { return index.ToIndex().IsValidFor(Pieces) ? Pieces[index] : null; } }
		/// <summary>
		/// Pieces become the format arguments, so "{0}-{1}" with ["a","b"] gives "a-b".
		/// </summary>
		public string Format(string format) { return string.Format(format, this.Pieces); }

		public IndexedPiecesItem(int index, string[] pieces) {
			this.Index = index;
			// A null array is replaced by an empty one so that the indexer and Format never see
			// null.
			this.Pieces = pieces ?? StringUtil.EmptyStringArray;
		}

	}
}
