/*
 * Exceptions and message lookup built on NordazaStatus codes. The status is kept in the base
 * HResult; the int constructor marks it with a user bit. Reading Status maps any value that is not
 * defined in NordazaStatus to Failed. Message text comes from the status's description texts when
 * they yield something, otherwise from the built-in table. NordazaInternalDbException replaces the
 * message with a given string.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Interface;

namespace RalvaZo.Models.Status
{
	public class NordazaException : Exception, IResult
	{
		public override string Message
		{
			get { return GetMessage(Status); }
		}

		/// <summary>
		/// Hides the base property, so HResult cannot be set from outside once constructed.
		/// </summary>
		public new int HResult
		{
			get { return base.HResult; }
		}

		public NordazaStatus Status
		{
			get { return GetStatus(HResult); }
		}

		/// <summary>
		/// Bit 29, the HRESULT customer bit.
		/// </summary>
		public const int cUserResult = 0x20000000;

		public NordazaException(NordazaStatus status) : base()
		{
			base.HResult = (int)status;
		}

		public NordazaException(int status) : base()
		{
			// For 5 this stores 0x20000005; Status then reports Failed unless that value is
			// defined in NordazaStatus.
			base.HResult = status | cUserResult;
		}

		public static NordazaStatus GetStatus(int hResult) 
		{
			if (Enum.IsDefined(typeof(NordazaStatus), hResult))
			{
				return (NordazaStatus)hResult;
			}
			return NordazaStatus.Failed;
		}
		
		public static string GetMessage(int hResult)
		{
			return GetMessage(GetStatus(hResult));
		}

		public static string GetMessage(NordazaStatus status)
		{
			// Ex.Try yields null if GetDescTexts throws, and a null or empty result falls back to
			// the table below.
			return Ex.Try(() => status.GetDescTexts(), null).UseIfNullOrEmpty(getMessage(status));
		}
		
		static string getMessage(NordazaStatus status)
		{
			switch(status)
			{
				case NordazaStatus.Success: return string.Empty;
					
				case NordazaStatus.MsmConnerr: return "Verbindung zur Datenbank wurde unterbrochen.\nNORDAZA wird beendet.";
					
				case NordazaStatus.MsmTcplib: return "General error:\nCannot load Winsock.";
					
				case NordazaStatus.MsmTcpver: return "General error:\nWinsock v1.1 or later required.";
					
				case NordazaStatus.MsmDkful: return "Die Datenbank ist voll.\nBitte informieren Sie Ihren Systemadministrator.";
					
				case NordazaStatus.MsmModer: return "Datei konnte nicht geöffnet werden.\nBitte überprüfen Sie den Dateipfad.";

				case NordazaStatus.Failed: return @"Failed! unknown reason.";
				
				case NordazaStatus.NoActivation: return @"No Activation";
					
				case NordazaStatus.NoLicense: return "NORDAZA konnte sich nicht am Server anmelden.\n\n  Alle Lizenzen werden zur Zeit genutzt. Bitte versuchen\n  Sie es zu einem späteren Zeitpunkt nocheinmal.";
					
				case NordazaStatus.NoUci: return "NORDAZA konnte sich nicht am Server anmelden.\n\n  Bitte stellen Sie sicher, dass die Einstellungen korrekt sind.";
				case NordazaStatus.InternalDbError: return string.Empty;
					
				// Unlisted statuses print as eight hex digits, e.g. "0x0000001F unknown error".
				default: return "0x" + status.ToString("X") + " unknown error";
			}
		}
	}


	public class NordazaInternalDbException : NordazaException
	{
		string InternalDbError;
		
		public override string Message
		{
			get
			{
				// The stored text is returned as is, even when it is empty or null.
				return InternalDbError;
			}
		}
		
		public NordazaInternalDbException(string internalDbError) : base(NordazaStatus.InternalDbError)
		{
			InternalDbError = internalDbError;
		}
		
		/// <summary>
		/// The int code gets the user bit from the base constructor, as with NordazaException(int).
		/// </summary>
		public NordazaInternalDbException(int hResult, string internalDbError) : base(hResult)
		{
			InternalDbError = internalDbError;
		}
	}
}
