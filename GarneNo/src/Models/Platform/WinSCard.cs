/*
 * Declares P/Invoke bindings to the Windows smart card API in WinSCard.dll, with the constants the
 * declarations share. Each function returns its result code directly, zero meaning success, so
 * SetLastError is off. A caller establishes a context, lists readers and connects to a card. It
 * then exchanges data with SCardTransmit or SCardControl, optionally inside transactions, and
 * finally disconnects and releases the context. rCharSet makes strings travel as UTF-16 and binds
 * the wide-character entry points, so text returned in byte arrays must be decoded with the
 * matching Encoding field.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;

namespace GarneNo.Models.Platform
{
    public class WinSCard
	{
		#region APIs

		/// <summary>
		/// context receives the handle that every context-level call needs until
		/// SCardReleaseContext frees it.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardEstablishContext([In]     int scope,
															  [In]     IntPtr reserved1,
															  [In]     IntPtr reserved2,
															  out       IntPtr context	// A handle that identifies the resource manager context. For more information, see Context Handles.
			);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardReleaseContext([In]     IntPtr context);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardCancel([In]     IntPtr context);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardIsValidContext([In]     IntPtr context);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardFreeMemory([In]     IntPtr context,
														[In]     IntPtr pvMem);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardListReaderGroups([In]     IntPtr context,
															   [Out]    byte[] mszGroups,
															   out int pcchGroups
			);

		/// <summary>
		/// pcchReaders counts characters, not bytes, so a length of 20 needs a 40-byte buffer under
		/// UTF-16; the result is a multi-string, with names split by a null character and ended by
		/// two.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardListReaders([In]     IntPtr context,
												    [In]     byte[] mszGroups,
												    [Out]    byte[] pmszReaders,
												    [In, Out] ref int pcchReaders
			);

		/// <summary>
		/// cReaders must equal the array length (SizeParamIndex 3); the states are copied in and
		/// back out.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardGetStatusChange([In]     IntPtr context,
															 [In]     int dwTimeout,
															 [In,Out,MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 3)]     SCARD_READERSTATE[] rgReaderStates,
															 [In]     int cReaders);

		/// <summary>
		/// phCard is the card handle used by the transaction, transmit, control, status and
		/// attribute calls until SCardDisconnect.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardConnect([In]     IntPtr context,
														[In]     string reader,
													[In]     int dwShareMode,
													[In]     int dwPreferredProtocols,
													 out      IntPtr phCard,
													 out int pdwActiveProtocol
			);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardReconnect([In]     IntPtr hCard,
														 [In]     int dwShareMode,
														 [In]     int dwPreferredProtocols,
														 [In]     int dwInitialization,
														 out int pdwActiveProtocol
			);
		
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardDisconnect([In]     IntPtr hCard,
														  [In]     int dwDisposition);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardBeginTransaction([In]     IntPtr hCard);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardEndTransaction([In]     IntPtr hCard,
														   [In]     int dwDisposition);

		/// <summary>
		/// pcbRecvLength goes in as the capacity of pbRecvBuffer and comes back as the number of
		/// bytes received.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardTransmit([In]     IntPtr hCard,
													 [In, Out] ref SCARD_IO_REQUEST pioSendPci,	// SCARD_IO_REQUEST_pioSendPci
													 [In]     byte[] pbSendBuffer,
												 [In]     int cbSendLength,
												   [In, Out] IntPtr pioRecvPci,
												   [Out]  byte[] pbRecvBuffer ,
													 [In, Out] ref int pcbRecvLength);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardControl([In]     IntPtr hCard,
													[In]     int dwControlCode,
													[In]     byte[] lpInBuffer,
													[In]     int nInBufferSize,
													[Out, In]  byte[] lpOutBuffer,
													[In]     int nOutBufferSize,
													 out int lpBytesReturned
			);

		/// <summary>
		/// pcchReaderLen counts characters and pcbAtrLen counts bytes; cMaxAtrSize gives a buffer
		/// size for pbAtr.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardStatus([In]     IntPtr hCard,
													[Out]    byte[] szReaderName,
														[In, Out] ref int pcchReaderLen,
													 out int pdwState,
													 out int pdwProtocol,
													[Out]    byte[] pbAtr,
													[In, Out] ref int pcbAtrLen);

		/// <summary>
		/// pcbAttrLen, found through SizeParamIndex 3, goes in as the buffer size and returns the
		/// attribute length.
		/// </summary>
		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardGetAttrib([In]     IntPtr hCard,
														 [In] int dwAttrId,
														 [Out,   MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 3)]    byte[] pbAttr,
														 [In, Out] ref int pcbAttrLen);

		[DllImport("WinSCard.dll", SetLastError = false, CharSet = rCharSet)]
		public static extern int SCardSetAttrib([In]     IntPtr hCard,
														 [In] int dwAttrId,
														 [In, MarshalAs (UnmanagedType.LPArray, SizeParamIndex = 3)]     byte[] pbAttr,
														 [In]     int cbAttrLen);

		#endregion

		#region Constants

		public const string rWinSCardDll = "WinSCard.dll";
		public const CharSet rCharSet = CharSet.Unicode;
		public const int cMaxAtrSize = 36;

		#endregion

		#region Fields

		/// <summary>
		/// Matches rCharSet, so reader names written into byte buffers decode correctly.
		/// </summary>
		public static readonly Encoding Encoding = Encoding.Unicode;

		#endregion
	}
}
