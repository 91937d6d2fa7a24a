/*
 * Describes one function-key or menu entry parsed from eleven positional fields. After the data is
 * loaded, ParseName works out the display name, menu text, tooltip and separator flag. If a group
 * field is present, it is split on '/' into group id, name and image id. The copy constructor
 * takes over Id and the enabled and checked states and then parses again.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Items {
	public class MdiFKey : NordazaItem {

		private const int DatasCount = 11;
		private bool? needUpdate;
		private int? imageId;

		public readonly int Id = -2;
		/// <summary>
		/// Counts of F, X and M keys; the combined constants add them in that order.
		/// </summary>
		public const int cMaxFKeyCount = 8;
		public const int cMaxXKeyCount = 32;
		public const int cMaxMKeyCount = 32;
		public const int cMaxFXKeyCount = cMaxFKeyCount + cMaxXKeyCount; // 40
		public const int cMaxFXMKeyCount = cMaxFKeyCount + cMaxXKeyCount + cMaxMKeyCount; // 72
		public string NameDesc { get { return this[0]; } }
		public string P2 { get { return this[1]; } }
		public string Msg { get { return this[3]; } }
		public bool NeedUpdate { get { return needUpdate ?? (needUpdate = (!string.IsNullOrEmpty(this[4]) && ('J' == this[4][0]))).Value; } }
		public int ImageId { get { return imageId ?? (imageId = (int)(NumberUtil.ParseNumber(this[6]) ?? -2)).Value; } set { imageId = value; } }
		public string GroupInfo { get { return this[8]; } } // A/B/0
		public string Ablage { get { return this[9]; } }

		public string Name { get; private set; } = string.Empty;
		public int GroupId { get; private set; } = -2;
		public string GroupName { get; private set; } = string.Empty;
		public int GroupImageId { get; private set; } = -2;
		public string MenuName { get; private set; } = string.Empty;
		public string Tip { get; private set; } = string.Empty;
		public virtual bool IsEnabled { get; set; } = true;

		/// <summary>
		/// ParseName has to run before the group fields are read; missing group parts keep their
		/// defaults of -2 or empty.
		/// </summary>
		private void ParseDatas() {
			ParseName();
			if (HasGroup) {
				var ga = this.GroupInfo.Split('/');
				if (ga.Length > 0)
					this.GroupId = (int)(NumberUtil.ParseNumber(ga[0]) ?? -2);
				if (ga.Length > 1)
					this.GroupName = ga[1];
				if (ga.Length > 2)
					this.GroupImageId = (int)(NumberUtil.ParseNumber(ga[2]) ?? -2);
			}
		}

		public MdiFKey(string s) : base(s, 11) {
			// An item is enabled exactly when it holds data.
			this.IsEnabled = !this.IsEmpty;
			ParseDatas();
		}

		public MdiFKey(int id, string s) : this(s) {
			this.Id = id;
		}

		public MdiFKey(MdiFKey fk) : base(fk) {
			this.Id = fk.Id;
			this.IsEnabled = fk.IsEnabled;
			this.IsChecked = fk.IsChecked;
			ParseDatas();
		}

		/// <summary>
		/// Builds an entry with no fields: Name, MenuName and Tip are all the given name, and
		/// ParseDatas is not called.
		/// </summary>
		public MdiFKey(string name, int ii) : base(null, 11) {
			MenuName = Name = name;
			Tip = Name;
			ImageId = ii;
		}

		public MdiFKey() : base(null, 11) { }

		public bool HasGroup { get { return !string.IsNullOrEmpty(this.GroupInfo); } }
		public bool HasNameDesc { get; private set; }
		public bool NeedSeparator { get; private set; }

		/// <summary>
		/// A NameDesc beginning with '*' has its remainder passed to a lookup on the current
		/// application. If that yields nothing, parsing stops and HasNameDesc stays false.
		/// </summary>
		private void ParseName() {
			if (string.IsNullOrEmpty(NameDesc)) return;
			if (NameDesc[0] == '*') {
				this.Name = AApp.Current?.Du.MsgBoxTryQueryDb(NameDesc.Substring(1));
				if (string.IsNullOrEmpty(this.Name)) return;
			} else this.Name = this.NameDesc;
			this.HasNameDesc = true;
			// A leading '[' requests a separator and is removed from the name.
			if (this.NeedSeparator = (this.Name[0] == '[')) this.Name = this.Name.Substring(1);
			// "Save;Ctrl+S" gives MenuName "Save (Ctrl+S)", Tip "Ctrl+S" and Name "Save". Without
			// a ';', all three use the whole text.
			var tta = this.Name.Split(';');
			if (tta.Length > 1) {
				MenuName = tta[0] + " (" + tta[1] + ")";
				Tip = tta[1];
			} else {
				MenuName = tta[0];
				Tip = tta[0];
			}
			this.Name = tta[0].TrimEnd();
			Tip = Tip.Trim();
			// If the trimmed tip spans several lines, only its second line is kept.
			tta = Tip.Split('\n');
			if (tta.Length > 1)
				Tip = tta[1];
		}

		public virtual bool IsChecked { get; set; }
	}

	/// <summary>
	/// Holds the id, name and image id of a group; the name and image id start as empty and -2
	/// until they are assigned.
	/// </summary>
	public class MdiGroupDropDownBtInfo {
		public readonly int GroupId;
		public string Name = string.Empty;
		public int ImageId = -2;

		public MdiGroupDropDownBtInfo(int groupId) {
			this.GroupId = groupId;
		}
	}
}
