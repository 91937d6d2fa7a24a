/*
 * Splits a message header of three '§'-separated fields into sender, date and time. The sender
 * field is broken by a regex into a name part and a trailing workplace part, and both are cached
 * on the first read of From or Workplace. Title joins the sender with the time and date.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Items {
	public class MsgInfo : NordazaItem {
		private string from;
		private string workplace;
		private string title;

		public string FromInfo { get { return this[0]; } }
		public string From {
			get {
				if (this.from != null) return this.from;
				// Group 1 runs up to a parenthesised part that still has a later parenthesised
				// part after it, and group 2 is that later part; "abc (1) x (2)" gives From "abc
				// (1)" and Workplace "(2)".
				var pattern = @"(^.*\(.*\)).*(\(.*\))";
				var match = Regex.Match(this.FromInfo, pattern);
				if (!match.Success && match.Groups.Count != 3) {
					this.from = this.FromInfo;
					this.workplace = string.Empty;
				} else {
					this.from = match.Groups[1].Value;
					this.workplace = match.Groups[2].Value;
				}
				return this.from;
			}
		}
		public string Workplace {
			get {
				if (this.workplace == null)
					_ = this.From;
				return this.workplace;
			}
		}
		public string Date { get { return this[1]; } }
		public string Time { get { return this[2]; } }
		public string TimeDate { get { return this.Time + this.Date.PrependIfNotNullOrEmpty(" am "); } }
		public string DateTime { get { return this.Date.AppendIfNotNullOrEmpty(" ") + this.Time; } }
		/// <summary>
		/// Cached on first read, so changes to the fields afterwards do not show up in Title.
		/// </summary>
		public string Title { get { return title ?? (title = this.FromInfo + this.TimeDate.PrependIfNotNullOrEmpty(" - ")); } }

		public MsgInfo(string s) : base(s, 3, '§') { }

	}
}
