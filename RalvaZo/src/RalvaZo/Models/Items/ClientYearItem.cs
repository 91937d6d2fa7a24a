/*
 * A two-field record of a client and a year, read from or written to positions 0 and 1 of the base
 * item. It can be parsed from a '§'-separated string or built from both values.
 */
using System;

namespace RalvaZo.Models.Items {
	public class ClientYearItem : NordazaItem {

		public string Client {
			get { return this[0]; }
			set { this.DataAt(0, value); }
		}

		public string Year {
			get { return this[1]; }
			set { this.DataAt(1, value); }
		}

		/// <summary>
		/// True when Client is set or Year is empty, so only "year without client" is invalid; for
		/// example ("", "") is valid and ("", "2") is not.
		/// </summary>
		public bool IsValid {
			get {
				return !String.IsNullOrEmpty(Client) || String.IsNullOrEmpty(Year);
			}
		}


		public ClientYearItem(string s) : base(s, 2, '§') { }

		public ClientYearItem() : this(string.Empty) { }

		public ClientYearItem(string client, string year) : this() {
			this.DataAt(0, client);
			this.DataAt(1, year);
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Equality compares Client and Year with String.Compare, which is case-sensitive and
		/// treats two nulls as equal.
		/// </summary>
		public override bool Equals(object obj) {
			var che = obj as ClientYearItem;
			if (che == null) return false;
			return String.Compare(Client, che.Client) == 0 && String.Compare(Year, che.Year) == 0;
		}
	}
}
