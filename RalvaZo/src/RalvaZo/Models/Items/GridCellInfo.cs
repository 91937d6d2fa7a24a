/*
 * Display attributes of one grid cell, read from nineteen '§'-separated positional fields. Boolean
 * attributes test only the first character of their field, numeric ones go through the base item's
 * number helpers, and the row height is parsed once and cached.
 */
using System;
using System.Collections.Generic;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items {
	public class GridCellInfo : NordazaItem {

		private double? rowheight;

		public string Text { get { return this[0]; } }
		/// <summary>
		/// Fields 1, 2, 3, 5, 9, 14, 15 and 17 are flags decided by their leading character alone;
		/// for example field 1 "2" means enabled, "3" means read-only, and anything else means
		/// neither.
		/// </summary>
		public bool IsColumnEnabled { get { return this[1].StartsWith("2"); } }
		public bool IsColumnReadonly { get { return this[1].StartsWith("3"); } }
		public bool IsColumnDisabled { get { return this[2].StartsWith("0"); } }
		public bool IsColumnAlignRight { get { return this[3].StartsWith("J"); } }
		public int ColumnColor { get { return this.DataAsIntAt(4); } }
		public bool IsRowDisabled { get { return this[5].StartsWith("1"); } }
		public int ColumnSpan { get { return this.DataAsIntAt(6); } }
		public int FgIndex { get { return this.DataAsIntAt(7); } }
		public int BgIndex { get { return this.DataAsIntAt(8); } }
		public bool IsEnabled { get { return this[9].StartsWith("0"); } }
		public int ImageIndex { get { return this.DataAsIntAt(10); } }
		public int FillIndex { get { return this.DataAsIntAt(11); } }
		public int RowColor { get { return this.DataAsIntAt(12); } }

		/// <summary>
		/// The cache only holds a parsed value, so a field that does not parse as a number is read
		/// again on each access.
		/// </summary>
		private double? rowHeight { get { return rowheight ?? (rowheight = this.DataAsNumberAt(13)); } }
		/// <summary>
		/// Truncates toward zero and gives 0 when there is no height; check HasHeight to tell 0
		/// apart from a missing height.
		/// </summary>
		public int RowHeight { get { return (int) rowHeight.GetValueOrDefault(); } }
		public bool HasHeight { get { return rowHeight.HasValue; } }
		public bool HasInfo { get { return this[14].StartsWith("1"); } }
		public bool HasWordBreak { get { return this[15].StartsWith("1"); } }
		public int RowSpan { get { return this.DataAsIntAt(16); } }
		public bool HasBorder { get { return this[17].StartsWith("1"); } }
		public string ImageGlobal { get { return this[18]; } }


		public GridCellInfo(string s) : base(s, 19, '§') { }
	}
}
