/*
 * Card reader operations bound to an ScContext. Connect and GetStatusChange return nothing, while
 * Disconnect, Reconnect and Transmit return ScError codes. Transmit takes send and receive buffers
 * plus a receive length passed by ref, so the call can change the caller's count.
 */
namespace RalvaZo.Models.SmartCard;

public interface IScReader
{       
	ScContext Context { get; }
	void GetStatusChange(nint timeout, ScReaderState state);
	void Connect(string reader, ScShareMode shareMode, ScProtocol preferredProtocols, out nint card, out ScProtocol activedProtocol);
	ScError Disconnect(nint card, ScDisposition disposition);
	ScError Reconnect(nint card, ScShareMode shareMode, ScProtocol preferredProtocols, ScDisposition initialization, out ScProtocol activedProtocol);
	ScError Transmit(nint card, ScIoRequest pioSendPci, byte[] SendBuffer, int pcbSendLength, nint pioRecvPci, byte[] RecvBuffer, ref int pcbRecvLength);
}
