/*
 * Wraps the context-level smart card calls around the WinSCard interop layer, and each public
 * method returns the interop result converted by ToScError. Establish hands back a context handle
 * through its out parameter, and every other public method takes such a handle as its first
 * argument. ListReaders encodes group names into a zero-separated multi-string, asks for the
 * needed size with a first call, then fills a buffer with a second call and splits it back into
 * names. GetStatusChange copies the caller's states into interop structs, lets the call update
 * them, then writes each struct back into the caller object at the same index. No state is kept
 * between calls.
 */
using System.Collections.Generic;
using System.Linq;

using GarneNo.Models.Platform;

using RalvaZo.Models.Utils;
using RalvaZo.Models.SmartCard;

namespace GarneNo.Models.SmartCard
{
    public class WinSCardContext : IScContext
    {
        /// <summary>
        /// Builds a zero-separated multi-string, with one zero byte after each entry and one more at the end. Null gives
        /// null, and an empty sequence gives a single zero byte. With trim, blank entries are
        /// dropped, but kept entries are encoded without trimming.
        /// </summary>
        private byte[] ToBytes(IEnumerable<string> ss, bool trim = true, System.Text.Encoding enc = null)
        {
            if (ss == null) return null;
            // Count runs before trimming, so a sequence holding only blank entries also ends as a
            // single zero byte, because the loop below adds nothing and only the final zero
            // remains. With a one-byte-per-character encoding, ["a", " ", "b"] becomes a,0,b,0,0.
            if (ss.Count() < 1) return new byte[1];

            if (enc == null) enc = WinSCard.Encoding;

            // Each entry is trimmed for the test, so entries must be non-null when trim is on.
            if (trim) ss = ss.Where(x => !string.IsNullOrEmpty(x.Trim()));

            List<byte> ba = new List<byte>();

            ss.Select(x => enc.GetBytes(x)).ToList().ForEach(x =>
            {
                ba.AddRange(x);
                ba.Add(0);
            });
            ba.Add(0);

            return ba.ToArray();
        }

        /// <summary>
        /// Decodes a multi-string by splitting on every zero character, and the terminators yield
        /// empty pieces, so "a\0b\0\0" splits into "a", "b", "", "". With trim, names are trimmed
        /// and empty pieces dropped, giving "a", "b". Without trim, the empty pieces are kept. Null
        /// gives null.
        /// </summary>
        private string[] ToStrings(byte[] ba, bool trim = true, System.Text.Encoding enc = null)
        {
            if (ba == null) return null;

            if (enc == null) enc = WinSCard.Encoding;

            string[] ss = enc.GetString(ba).Split('\0');

            if (!trim) return ss;

            return ss.Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToArray();
        }

        /// <summary>
        /// Copies every field of the caller's state into a fresh interop struct, and the state
        /// enums are cast to int.
        /// </summary>
        private SCARD_READERSTATE ToScReaderState(ScReaderState state)
        {
            return new SCARD_READERSTATE
            {
                m_szReader = state.Reader,
                m_pvUserData = state.UserData,
                m_dwCurrentState = (int)state.CurrentState,
                m_dwEventState = (int)state.EventState,
                m_cbAtr = state.CbAtr,
                m_rgbAtr = state.RgbAtr
            };
        }

        /// <summary>
        /// Writes the interop struct's fields back into the given object, or into a new one when it
        /// is null, and returns that object.
        /// </summary>
        private ScReaderState ToScReaderState(SCARD_READERSTATE state1, ScReaderState state)
        {
            if (state == null) state = new ScReaderState();

            state.Reader = state1.m_szReader;
            state.UserData = state1.m_pvUserData;
            state.CurrentState = (ScState)state1.m_dwCurrentState;
            state.EventState = (ScState)state1.m_dwEventState;
            state.CbAtr = state1.m_cbAtr;
            state.RgbAtr = state1.m_rgbAtr;

            return state;
        }

        public ScError Establish(ScScope scope, nint reserved1, nint reserved2, out nint context)
        {
            return WinSCard.SCardEstablishContext((int)scope, reserved1, reserved2, out context).ToScError();
        }

        public ScError Release(nint context)
        {
            return WinSCard.SCardReleaseContext(context).ToScError();
        }

        public ScError IsValid(nint context)
        {
            return WinSCard.SCardIsValidContext(context).ToScError();
        }

        public ScError Cancel(nint context)
        {
            return WinSCard.SCardCancel(context).ToScError();
        }

        public ScError ListReaders(nint context, string[] groups, out string[] readers)
        {
            byte[] mszGroups = ToBytes(groups);
            // The first call passes a null buffer with a length of zero, so it only reports the
            // size needed.
            int pcchReaders = 0;

            var result = WinSCard.SCardListReaders(context, mszGroups, null, ref pcchReaders).ToScError();
            if (result != ScError.Success)
            {
                // On failure the caller gets an empty array, not null.
                readers = StringUtil.EmptyStringArray;

                return result;
            }

            int is1SingleChar = 2; //1byte+1'\0'
            // The buffer is twice the reported count, for example 10 becomes 20 bytes. Unused
            // bytes stay zero and decode to empty pieces, which ToStrings drops.
            byte[] mszReaders = new byte[pcchReaders * is1SingleChar];

            result = WinSCard.SCardListReaders(context, mszGroups, mszReaders, ref pcchReaders).ToScError();
            if (result != ScError.Success)
            {
                readers = StringUtil.EmptyStringArray;

                return result;
            }

            readers = ToStrings(mszReaders);
            return result;
        }

        public ScError GetStatusChange(nint context, System.IntPtr timeout, ScReaderState[] rgReaderStates)
        {
            // A null array throws here, before any interop call is made.
            SCARD_READERSTATE[] state1s = rgReaderStates.Select(x => ToScReaderState(x)).ToArray();

            // ToInt32 throws OverflowException when the timeout lies outside the int range.
            var result = WinSCard.SCardGetStatusChange(context, timeout.ToInt32(), state1s, rgReaderStates.Length).ToScError();
            int i = 0;
            // Results are written back whatever the returned code. The counter i pairs each struct
            // with the caller object at the same position, so the caller's array objects
            // themselves are updated.
            state1s.ToList().ForEach(x => 
            {
                ToScReaderState(x, rgReaderStates[i]);
                ++i;
            });

            return result;
        }

        public ScError ConnectReader(nint context, string reader, ScShareMode shareMode, ScProtocol preferredProtocols, out nint card, out ScProtocol activedProtocol)
        {
            int dwActiveProtocol = 0;

            var result = WinSCard.SCardConnect(context, reader, (int)shareMode, (int)preferredProtocols, out card, out dwActiveProtocol).ToScError();

            // The protocol comes back as an int and is cast to the enum even when the connect
            // fails.
            activedProtocol = (ScProtocol)dwActiveProtocol;

            return result;
        }
    }
}
