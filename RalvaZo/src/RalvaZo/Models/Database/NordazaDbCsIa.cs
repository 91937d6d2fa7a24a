/*
 * Defines the reply markers the protocol shares: the ASCII '1' and '0' status bytes, a single zero
 * byte that ends most replies, and three zero bytes that end query replies. Its helpers locate or
 * test for these end markers within a buffer window.
 */
using System;
using System.Linq;
using System.Text;
using static RalvaZo.Models.Data.Extensions;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Status;
using RalvaZo.Models.Data;
using static RalvaZo.Models.Database.DBEnums;

namespace RalvaZo.Models.Database
{
    public class NordazaDbCsIa
    {
        public const byte cFlagSuccess = (byte)'1';
        public const byte cFlagFailure = (byte)'0';
        private static readonly byte[] cFlagEnd0 = new byte[] { 0 };
        private static readonly byte[] cFlagEnd000 = new byte[] { 0, 0, 0 };
        /// <summary>
        /// Code page 1252 is tried first, with ISO-8859-1 and then ASCII given as the nested
        /// alternatives.
        /// </summary>
        public static readonly Encoding cEncodingCp1252 =
            Ex.Try(() => System.Text.Encoding.GetEncoding(1252),
            Ex.Try(() => System.Text.Encoding.GetEncoding("ISO-8859-1"),
            System.Text.Encoding.ASCII));
        private byte[] flagEnd;
        /// <summary>
        /// Copies are returned, so callers cannot change the shared static markers.
        /// </summary>
        public byte[] rFlagEnd => flagEnd ?? cFlagEnd0.ToArray();
        private byte[] flagEndQuery;
        public byte[] rFlagEndQuery => flagEndQuery ?? cFlagEnd000.ToArray();

        public static byte[] GetFlagEnd(NordazaDbCsIaOp op)
        {
            return NordazaDbCsIaOp.Query == op ? cFlagEnd000 : cFlagEnd0;
        }
        public static int FindFlagEnd(ByteBuffer buf, NordazaDbCsIaOp op)
        {
            var flagEnd = GetFlagEnd(op);
            int ret = BufferUtil.Instance.Find(buf.Buffer, buf.Offset, buf.Size, flagEnd);
            // The result points just past the marker, or stays negative when the marker is absent.
            return ret < 0 ? ret : ret + flagEnd.Length;
        }

        public static bool CheckFlagEnd(ByteBuffer buf, byte[] flagEnd)
        {
            // A null marker counts as found; otherwise the last bytes of the window must equal the
            // marker.
            return flagEnd is null ||
                (buf.Size >= flagEnd.Length && BufferUtil.Instance.BufferCmp(buf.Buffer, buf.SizeOffset - flagEnd.Length, flagEnd, 0, flagEnd.Length));
        }
        public static bool CheckFlagEnd(ByteBuffer buf, NordazaDbCsIaOp op)
        {
            return CheckFlagEnd(buf, GetFlagEnd(op));
        }
    }
}
