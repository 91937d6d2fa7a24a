/*
 * A tree node with a memo text, parsed from positional fields under a parent path. The constructor
 * derives once and for all the node's absolute path, whether it is a table or a folder, and its
 * image number and initial check state. MenutreeBaseItem adds filtering by classification and by
 * search text, using static state shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items {
	public class MemoItem : NordazaItem {

		public readonly string ParentAbsIndex;
		public readonly string AbsIndex;
		public readonly double IndexNumber;
		private readonly bool isTable;
		private readonly bool isFolder;
		private readonly bool hasMemo;
		public readonly double IimageNumber;					// Iimage 0=nichts, 1="table", 2="key", 3="folder.focus", 4="folder" -> eigenes Iimage -1
		public readonly bool? IsCheckedOrg;
		public readonly string NameAndMemo;

		public string Index { get { return this[0]; } }			// -n|0|n
		public string Memo { get { return this[1]; } }
		public string Name { get { return this[2]; } }
		public string Iimage { get { return this[3]; } }
		public readonly List<int> GroupIds = new List<int>();				// Liste von Gruppen-Ids in die dieser Node zuusätzlich zugeordnet ist.

		protected MemoItem(string[] sa, int datasCount, string absIndex) : base(sa, datasCount) {
			this.ParentAbsIndex = absIndex;
			// Parent path "0,2" with Index "-4" gives "0,2,3": the index is stored as its absolute
			// value minus one.
			this.AbsIndex = ParseAbsIndex(this.ParentAbsIndex) + ParseIndex(this.Index);
			this.IndexNumber = NumberUtil.ParseNumber(this.Index) ?? 0;
			// An Index that is negative marks a table. Zero, positive or unparsable values (read
			// as 0) mark a folder.
			this.isTable = this.IndexNumber < 0;
			this.isFolder = !this.isTable;
			this.hasMemo = !string.IsNullOrEmpty(Memo);
			this.IimageNumber = NumberUtil.ParseNumber(this.Iimage) ?? 0;
			// The node is checked when the image field is nonzero before the decrement, so "3"
			// gives true and IimageNumber 2, while "0" gives false and -1.
			this.IsCheckedOrg = this.IimageNumber != 0;
			this.IimageNumber--;
			// Combines name and memo into one text so that search can match either.
			this.NameAndMemo = Name + "\n" + Memo;
		}

		public MemoItem(string[] sa, string absIndex) : this(sa, 4, absIndex) { }

		private string ParseAbsIndex(string index) { return !String.IsNullOrEmpty(index) ? index + "," : string.Empty; }

		private string ParseIndex(string index) {
			var dIdx = NumberUtil.ParseNumber(index);
			// Returns an empty string when the index does not parse, which leaves only the parent
			// path and its comma.
			return dIdx.HasValue ? (Math.Abs(dIdx.Value) - 1).ToString() : string.Empty;
		}

		public bool IsTable { get { return this.isTable; } }
		public bool IsFolder { get { return this.isFolder; } }
		public bool HasMemo { get { return this.hasMemo; } }
		public bool HasGroup { get { return this.GroupIds.Count > 0; } }

	}
	public class MenutreeBaseItem : MemoItem {
		public const int cClassificationIdAll = 0;
		public const int cClassificationIdFav = 1;

		/// <summary>
		/// Static, so setting a classification or search text affects the filtering of every node
		/// at once.
		/// </summary>
		public static int CurClassificationId;
		public static string CurSearchingText;

		public static bool IsClassifying { get { return CurClassificationId > 0; } }
		/// <summary>
		/// An id of 0 or less, such as cClassificationIdAll, accepts every node; other ids need to
		/// be in GroupIds.
		/// </summary>
		public bool IsInClassification(int id) { return (id <= 0) || (this.HasGroup && this.GroupIds.Contains(id)); }

		public static bool IsSearchingText { get { return !string.IsNullOrEmpty(CurSearchingText); } }
		/// <summary>
		/// A case-insensitive substring test of NameAndMemo in the current culture.
		/// </summary>
		public bool CanFindSearchingText { get { return this.NameAndMemo.IndexOf(CurSearchingText, StringComparison.CurrentCultureIgnoreCase) > -1; } }

		public bool IsRoot { get; private set; }

		public MenutreeBaseItem(string[] sa, string absIndex, bool isRoot = false) : base(sa, absIndex) { this.IsRoot = isRoot; }
	}
}
