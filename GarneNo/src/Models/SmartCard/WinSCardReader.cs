/*
 * Reader-level smart card operations. GetStatusChange and Connect hand the work to the held
 * ScContext, while Disconnect, Reconnect and Transmit call WinSCard directly on a card handle and
 * convert the interop result with ToScError. GetStatusChange and Connect return void, so whatever
 * the context call returns is not passed back.
 */
using RalvaZo.Models.SmartCard;

using GarneNo.Models.Platform;

namespace GarneNo.Models.SmartCard
{
    public class WinSCardReader : IScReader
    {
        /// <summary>
        /// Set once in the constructor, and used for every call that needs a context.
        /// </summary>
        public ScContext Context { get; }

        public WinSCardReader(ScContext context)
        {
            this.Context = context;
        }

        public void GetStatusChange(nint timeout, ScReaderState state)
        {
            // The single state is wrapped in a one-element array, because the context call works
            // on arrays of states.
            Context.GetStatusChange(timeout, new ScReaderState[] { state });
        }

        public void Connect(string reader, ScShareMode shareMode, ScProtocol preferredProtocols, out nint card, out ScProtocol activedProtocol)
        {
            Context.ConnectReader(reader, shareMode, preferredProtocols, out card, out activedProtocol);
        }


        public ScError Disconnect(nint card, ScDisposition disposition)
        {
            return WinSCard.SCardDisconnect(card, (int)disposition).ToScError();
        }

        public ScError Reconnect(nint card, ScShareMode shareMode, ScProtocol preferredProtocols, ScDisposition initialization, out ScProtocol activedProtocol)
        {
            int dwActiveProtocol = 0;

            // Share mode, protocols and initialization are passed as ints, and the active protocol
            // comes back as an int that is cast to the enum below.
            var result = WinSCard.SCardReconnect(card, (int)shareMode, (int)preferredProtocols, (int)initialization, out dwActiveProtocol).ToScError();

            activedProtocol = (ScProtocol)dwActiveProtocol;

            return result;
        }

        public ScError Transmit(nint card, ScIoRequest pioSendPci, byte[] sendBuffer, int pcbSendLength, nint pioRecvPci, byte[] recvBuffer, ref int pcbRecvLength)
        {
            // Only the send protocol control information is turned into an interop struct passed
            // by ref. The receive one goes through as a raw handle, and pcbRecvLength is passed by
            // ref for the call to update.
            SCARD_IO_REQUEST pioSendPci1 = new SCARD_IO_REQUEST
            {
                dwProtocol = (int)pioSendPci.Protocol,
                cbPciLength = pioSendPci.PciLength
            };

            return WinSCard.SCardTransmit(card, ref pioSendPci1, sendBuffer, pcbSendLength, pioRecvPci, recvBuffer, ref pcbRecvLength).ToScError();
        }
    }
}
