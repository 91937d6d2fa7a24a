using System;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Interface
{
	/// <summary>
	/// Contract for a remote database client; every operation reports its outcome only through the
	/// onRs or onEx callback rather than a return value.
	/// </summary>
	public interface ICbDb
	{
		/// <summary>
		/// Connection state exposed as an observable value.
		/// </summary>
		EventValue<bool> Connected { get; }

		bool UseSsl { get; set; }

		/// <summary>
		/// Longest possible CbDb commands.
		/// </summary>
		int CmdMaxLen { get; }

		/// <summary>Set-up database server connection</summary>
		void Connect(Action onRs, Action<Exception> onEx, string host, int port, string uci, string vg, string code, int partSize);
			
		/// <summary>Disconnect from database server</summary>
		void Disconnect(Action onRs, Action<Exception> onEx);
		
		/// <summary>Change server connection vaules such as UCI or VG</summary>
		void Change(Action onRs, Action<Exception> onEx, string uci, string vg);

		/// <summary>Send command for database server</summary>
		void Query(Action<string> onRs, Action<Exception> onEx, string cmd);
	}
}
