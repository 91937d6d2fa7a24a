/*
 * A message of five fields separated by the DEL character (0x7F). Its second field is parsed
 * lazily into a MsgInfo, which supplies the title. The message type is stored as given, and Table
 * is built from the given table text and the message index.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models;

namespace RalvaZo.Models.Items {
	public class MsgItem : NordazaItem {

		private MsgInfo info;
		private string content;

		public string Index { get { return this[0]; } }
		private String sInfo { get { return this[1]; } }
		public MsgInfo Info { get { return info ?? (info = new MsgInfo(sInfo)); } }
		public string Title { get { return Info.Title; } }
		public string Subject { get { return this[2]; } }
		/// <summary>
		/// Parsed from field 3 on first read; a set replaces it through SetProperty.
		/// </summary>
		public string Content { get { return this.content ?? (this.content = this[3]); } set { this.SetProperty(ref this.content, value); } }
		public string Dialog { get { return this[4]; } }
		public bool HasDialog { get { return !String.IsNullOrEmpty(this.Dialog); } }

		public MsgType Type { get; }
		public string Table { get; }

		/// <summary>
		/// Index is read after the base constructor has loaded the data, so table "X(1" with index
		/// "7" gives Table X(1,"7").
		/// </summary>
		public MsgItem(MsgType type, string table, string s) : base(s, 5, '\x7f') { this.Type = type; this.Table = table + ",\"" + Index + "\")"; }
	}
}
