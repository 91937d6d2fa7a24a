/*
 * A mail entry parsed from fourteen fields separated by the DEL character (0x7F). Most getters
 * read their field on first access and cache it. SentDate, Status, Error and IsDisabledShowing can
 * be overwritten through SetProperty, after which the cached value takes the place of the parsed
 * field. The Items collection can hold further MailItem entries.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace RalvaZo.Models.Items {
	public class MailItem : NordazaItem {

		public const string cBodyTypeHtml = "HTML";
		public const string cBodyTypeText = "TEXT";

		public const string cStatusNew = "Neu";
		public const string cStatusRead = "Gelesen";
		public const string cStatusWaiting = "Warten";
		public const string cStatusSending = "Senden";
		public const string cStatusSent = "Gesendet";
		public const string cStatusFailed = "Gescheitert";

		/// <summary>
		/// Day-month-year with '.', '-' or '/' separators and a 24-hour time; SendingAppointment is
		/// parsed against these formats in invariant culture.
		/// </summary>
		private readonly string[] rDateTimeFormats = { "dd.MM.yyyy HH:mm:ss", "dd-MM-yyyy HH:mm:ss", "dd/MM/yyyy HH:mm:ss" };
		public ObservableCollection<MailItem> Items { get; } = new ObservableCollection<MailItem>();

		private int? id;
		/// <summary>
		/// A field that does not parse as a number gives -2, and that value is cached as well.
		/// </summary>
		public int Id { get { return id ?? (id = (int)(NumberUtil.ParseNumber(this[0]) ?? (-2))).Value; } }
		public string Mi { get { return this[1]; } }
		public string From { get { return this[2]; } }
		public string Subject { get { return this[3]; } }
		private bool? isBodyHtml;
		/// <summary>
		/// The comparison is made after upper-casing, so "html" or "Html" also counts as HTML.
		/// </summary>
		public bool IsBodyHtml { get { return isBodyHtml ?? (isBodyHtml = cBodyTypeHtml.Equals(this[4].ToUpper())).Value; } }
		public string CtxtType { get { return IsBodyHtml ? cBodyTypeHtml : cBodyTypeText; } }
		public string Attachment { get { return this[5]; } }
		private string[] attachments;
		/// <summary>
		/// Splits on ';' and drops empty parts, so "a.pdf;;b.doc" gives two entries; a null
		/// Attachment stays null.
		/// </summary>
		public string[] Attachments { get { return attachments ?? (attachments = Attachment == null ? null : Attachment.Split(';').Where(x => { return !string.IsNullOrEmpty(x); }).ToArray()); } }
		public string To { get { return this[6]; } }
		private string sentDate;
		public string SentDate { get { return sentDate ?? (sentDate = this[7]); } set { this.SetProperty(ref sentDate, value); } }
		public string Encoding { get { return this[8]; } }
		private string status;
		public string Status { get { return status ?? (status = this[9]); } set { this.SetProperty(ref status, value); } }
		private string body;
		public string Body { get { return body ?? (body = this[10]); } }
		/// <summary>
		/// Appends the given lines to the current body, one per line, then raises a change for
		/// Body; body "x" plus ["a","b"] becomes "x\na\nb".
		/// </summary>
		public string[] Bodys { set { body = (string.IsNullOrEmpty(Body) ? "" : Body + "\n") + string.Join("\n", value); NotifyPropertyChanged("Body"); } }
		private string error;
		public string Error { get { return error ?? (error = this[11]); } set { this.SetProperty(ref error, value); } }
		public string SendingAppointment { get { return this[12]; } }
		private long? sendingAppointmentTicks;
		/// <summary>
		/// When parsing fails, the result is 0, and it is cached like a real value.
		/// </summary>
		public long SendingAppointmentTicks { get {
				if(!sendingAppointmentTicks.HasValue) {
					DateTime sending;

					if(DateTime.TryParseExact(this.SendingAppointment, rDateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out sending))
						this.sendingAppointmentTicks = sending.Ticks;
					else
						this.sendingAppointmentTicks = 0L;
				}

				return this.sendingAppointmentTicks.Value;
			} }
		private bool? isDisabledShowing;
		/// <summary>
		/// Only a field that is exactly "1" after trimming counts as true.
		/// </summary>
		public bool IsDisabledShowing { get { return isDisabledShowing ?? (isDisabledShowing = this[13].Trim().Equals("1")).Value; } set { this.SetProperty(ref isDisabledShowing, value); } }

		public MailItem(string s) : base(s, 14, '\x7f') { }

		public bool IsNew { get { return cStatusNew.Equals(Status); } }

		/// <summary>
		/// An empty or null status counts as final, just as the sent and failed statuses do.
		/// </summary>
		public bool IsFinalStatus { get { return String.IsNullOrEmpty(Status) || cStatusSent.Equals(Status) || cStatusFailed.Equals(Status); } }
	}
}
