/*
 * A key and value pair, taken from two strings or split from one string on a given character. It
 * can be shown through a format string, and equality looks only at the key.
 */
using System;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Items {
	public class KeyValueItem : NordazaItem {

		public string KeyValueFormat { get; }
		public string Key { get { return this[0]; } }
		public string Value { get { return this[1]; } }
		/// <summary>
		/// If formatting with KeyValueFormat fails, the fallback is the key and the value joined by
		/// one space.
		/// </summary>
		public string KeyValue { get { return Ex.Try(() => string.Format(KeyValueFormat, this.Key, this.Value), this.Key + " " + this.Value); } }

		public KeyValueItem(string key, string value, string keyValueFormat = "{0} {1}") : base(new string[] { key, value }, 2) { this.KeyValueFormat = keyValueFormat; }

		public KeyValueItem(string s, char splitter, string keyValueFormat = "{0} {1}") : base(s, 2, splitter) { this.KeyValueFormat = keyValueFormat; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only Key is compared, so items with the same key and different values count as equal.
		/// </summary>
		public override bool Equals(object obj) { var kv = obj as KeyValueItem; return kv != null && object.Equals(kv.Key, this.Key); }
	}

}
