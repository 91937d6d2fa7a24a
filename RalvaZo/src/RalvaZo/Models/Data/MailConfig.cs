/*
 * Holds mail service settings loaded through FileConfig: database, SMTP, BCC, display filters,
 * polling interval, message users and Exchange values. The members tagged with
 * MemberFor(typeof(MailConfig)) are strings or bools. Computed properties parse those strings into
 * ports, an enum, lists and an interval, and fall back to fixed defaults on bad input. The SMTP
 * password is kept only in encrypted form. The BCC text and its observable list are kept in step
 * through a handler set up in the constructor.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using RalvaZo.Models.Cryptor;

namespace RalvaZo.Models.Data
{
	public class MailConfig : FileConfig
	{
		[MemberFor(typeof(MailConfig))]
		public string DatabaseServer { get; set; }		// Нету проверки на коректность
		[MemberFor(typeof(MailConfig))]
		public string DatabasePort { get; set; } = "2000";
		/// <summary>
		/// An unparsable port gives an invalid index, which is replaced by 2000.
		/// </summary>
		public int DatabasePortInt => (int)DatabasePort.ToIndex(-1).UseIf(x => (IntIndex)2000, x => !x.IsValid);
		public ReadOnlyCollection<string> DatabaseApis { get; } = new ReadOnlyCollection<string>(Enum.GetValues(typeof(DbApi)).Cast<DbApi>().Select(x => x.ToString().ToUpperInvariant()).ToArray());
		[MemberFor(typeof(MailConfig))]
		public string DatabaseApi { get; set; } = DbApi.Nordaza.ToString().ToUpperInvariant();
		/// <summary>
		/// The value is matched exactly against the uppercased enum names, so an unknown or
		/// lowercase value falls back to Nordaza; the nullable cast lets FirstOrDefault return null
		/// when nothing matches.
		/// </summary>
		public DbApi DbApi => Enum.GetValues(typeof(DbApi)).Cast<DbApi?>().FirstOrDefault(x => x.ToString().ToUpperInvariant().Equals(DatabaseApi)) ?? DbApi.Nordaza;
		[MemberFor(typeof(MailConfig))]
		public string DatabaseModules { get; set; } = string.Empty;
		/// <summary>
		/// Splits on whitespace and semicolons and drops empties and duplicates, so "a; b\nb" gives
		/// ["a","b"]; a null setting gives null.
		/// </summary>
		public string[] DbModules =>
			DatabaseModules
			?.Split(new[] { '\r', '\n', ' ', ';', '\t', })
			.Select(x => x.Trim())
			.Where(x => !string.IsNullOrEmpty(x))
			.Distinct().ToArray();
		[MemberFor(typeof(MailConfig))]
		public string SmtpServer { get; set; }			// Нету проверки на корректность
		[MemberFor(typeof(MailConfig))]
		public string SmtpPort { get; set; } = "587";
		/// <summary>
		/// An unparsable SMTP port also falls back to 2000, not to the 587 default of the string.
		/// </summary>
		public int SmtpPortInt => (int)SmtpPort.ToIndex(-1).UseIf(x => (IntIndex)2000, x => !x.IsValid);
		[MemberFor(typeof(MailConfig))]
		public bool IsInternalSmtp { get; set; }
		[MemberFor(typeof(MailConfig))]
		public string SmtpUser { get; set; }
		public string SmtpPassword {
			// Only SmtpSecurePassword carries MemberFor, so the plain text is never held in a
			// field; each get decrypts again.
			get => NordazaCryptor.Decrypt(SmtpSecurePassword, "<ENCRYPTION_KEY>");
			set => SmtpSecurePassword = NordazaCryptor.Encrypt(value, "<ENCRYPTION_KEY>");
		}
		[MemberFor(typeof(MailConfig))]
		public string SmtpSecurePassword { get; set; }

		public ObservableCollection<string> ListBcc { get; } = new ObservableCollection<string>();
		[MemberFor(typeof(MailConfig))]
		public string Bcc {
			get => bcc;
			// The setter only refills ListBcc; the bcc field is rebuilt by the CollectionChanged
			// handler, so the getter returns the cleaned list joined by ";", e.g. " x@a ; ;x@a"
			// becomes "x@a".
			set => ListBcc.Reset(value.Split(';').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).Distinct());
		}
		private string bcc;

		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayDisabled { get; set; } = false;
		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayStatusNew { get; set; } = true;
		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayStatusRead { get; set; } = true;
		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayStatusWaiting { get; set; } = true;
		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayStatusSent { get; set; } = true;
		[MemberFor(typeof(MailConfig))]
		public bool CanDisplayStatusFailed { get; set; } = true;
		[MemberFor(typeof(MailConfig))]
		public string CheckingInterval { get; set; } = "5000";
		/// <summary>
		/// Values below 200 ms, including unparsable text that yields -1, are raised to 200.
		/// </summary>
		public int CheckingIntervalInt => (int)CheckingInterval.ToIndex(-1).UseIf(x => (IntIndex)200, x => x < 200);
		/// <summary>
		/// One millisecond is 10,000 ticks, so the default "5000" gives 50,000,000 ticks.
		/// </summary>
		public long CheckingIntervalTicks => new TimeSpan(0, 0, 0, 0, milliseconds: CheckingIntervalInt).Ticks;
		[MemberFor(typeof(MailConfig))]
		public string MessageUsers { get; set; } = string.Empty;
		public string[] MsgUsers =>
			MessageUsers
			?.Split(new[] { '\r', '\n', ' ', ';', '\t', })
			.Select(x => x.Trim())
			.Where(x => !string.IsNullOrEmpty(x))
			.Distinct().ToArray();
		[MemberFor(typeof(MailConfig))]
		public string ExchangeSender { get; set; }
		[MemberFor(typeof(MailConfig))]
		public string ExchangeMandant { get; set; }
		[MemberFor(typeof(MailConfig))]
		public string ExchangeApplication { get; set; }
		[MemberFor(typeof(MailConfig))]
		public string ExchangeKey { get; set; }
		[MemberFor(typeof(MailConfig))]
		public string ExchangeSecret { get; set; }
		[MemberFor(typeof(MailConfig))]
		public bool ExchangeSave { get; set; }

		public MailConfig(string cfgFilePath) : base(cfgFilePath) {
			ListBcc.CollectionChanged += (s, e) => { bcc = string.Join(";", ListBcc); };
		}
	}
}
