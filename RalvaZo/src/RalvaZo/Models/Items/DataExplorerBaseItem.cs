/*
 * A node in a tree of table data, parsed from five positional fields. A root is created from a
 * table name alone, and each child takes its Table from its parent and extends the parent's
 * comma-joined AbsIndex with its own Index. The header, name and flag fields are split on '§' and
 * cached on first read, and the image id is derived from the first flag.
 */
using System;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items {
	public class DataExplorerBaseItem : NordazaItem {

		public readonly DataExplorerBaseItem Parent;
		public readonly string Table;
		public readonly string AbsIndex;
		private string[] headers;
		private string[] names;
		private string[] flags;
		private int? imageId;

		public string Index { get { return this[0]; } }
		public string HeaderInfo { get { return this[1]; } }
		public string NameInfo { get { return this[2]; } }
		public string FlagInfo { get { return this[3]; } }
		public bool HasChildren { get { return !string.IsNullOrEmpty(this[4]); } }

		/// <summary>
		/// Root constructor: holds no data and has an empty AbsIndex, so children of the root start
		/// their path with their own Index.
		/// </summary>
		protected DataExplorerBaseItem(string table) : base(null, 5) {
			this.Parent = null;
			this.Table = table;
			this.AbsIndex = string.Empty;
		}

		/// <summary>
		/// Parent must not be null. For example, a parent AbsIndex "" plus Index "2" gives "2", and
		/// a child of that with Index "5" gives "2,5".
		/// </summary>
		protected DataExplorerBaseItem(DataExplorerBaseItem parent, string[] sa) : base(sa, 5) {
			this.Parent = parent;
			this.Table = this.Parent.Table;
			this.AbsIndex = this.ParseAbsIndex(this.Parent.AbsIndex) + this.Index;
		}

		/// <summary>
		/// Table followed by AbsIndex with a trailing comma, or just Table at the root; with
		/// AbsIndex "2,5" this yields Table + "2,5,".
		/// </summary>
		public string Variable { get { return this.Table + this.ParseAbsIndex(this.AbsIndex); } }

		public string[] Headers { get { return this.headers ?? (this.headers = (string.IsNullOrEmpty(this.HeaderInfo) ? StringUtil.EmptyStringArray : this.HeaderInfo.Split('§'))); } }

		/// <summary>
		/// No empty check here, so an empty NameInfo gives a single empty entry and Name becomes
		/// "".
		/// </summary>
		public string[] Names { get { return this.names ?? (this.names = this.NameInfo.Split('§')); } }

		public string Name { get { return this.Names.ElementAtOrDefault(0) ?? string.Empty; } }

		public string[] Flags { get { return this.flags ?? (this.flags = (string.IsNullOrEmpty(this.FlagInfo) ? StringUtil.EmptyStringArray : this.FlagInfo.Split('§'))); } }

		/// <summary>
		/// The first flag is parsed as a number and, if it is positive, the value minus one is
		/// cached; "3" gives 2. Anything else returns -2 and is not cached, so it is parsed again
		/// on every read.
		/// </summary>
		public int ImageId {
			get {
				if (imageId.HasValue) return imageId.Value;
				if (this.Flags.Length > 0) {
					double? imgId = NumberUtil.ParseNumber(this.Flags[0]);
					if (imgId.HasValue && (imgId.Value > 0)) {
						imageId = (int)(imgId.Value - 1);
						return imageId.Value;
					}
				}
				return -2;
			}
		}

		public bool IsImageIdValid { get { return -2 != ImageId; } }

		public string[] Aligns { get; set; }

		private string ParseAbsIndex(string index) { return !string.IsNullOrEmpty(index) ? index + "," : string.Empty; }

	}
}
