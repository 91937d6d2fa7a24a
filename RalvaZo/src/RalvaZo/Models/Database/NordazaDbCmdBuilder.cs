/*
 * Frames commands for the server as a two-byte length header followed by the encoded text, and
 * decodes header lengths for the reader. The header base and the maximum length follow the
 * encoding: 0x100 and 65535 normally, 0x80 and 16383 for UTF-8.
 */
using System;
using System.Text;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Database
{
    public class NordazaDbCmdBuilder
    {
        public const int cHeaderBytes = 2;
        public int HeaderBaseNumber { get; private set; } = 0x100;
        private int MaxCmdLen = 0x10000 - 1;
        private Encoding dbEncoding = NordazaDbCsIa.cEncodingCp1252;
        public readonly NordazaDbCsIaClient rDbCsIa = new NordazaDbCsIaClient();

        public Encoding DbEncoding
        {
            get => dbEncoding;
            set
            {
                dbEncoding = value ?? NordazaDbCsIa.cEncodingCp1252;
                // Only the shared Encoding.UTF8 instance matches by reference, so any other UTF-8
                // encoding object keeps the 0x100 base.
                HeaderBaseNumber = ReferenceEquals(Encoding.UTF8, dbEncoding) ? 0x80 : 0x100;
                MaxCmdLen = HeaderBaseNumber * HeaderBaseNumber - 0x1;
            }
        }

        private void BuildCmdBuffer(string cmd, ByteBuffer buf)
        {
            if (cmd.Length > MaxCmdLen)
                throw new Exception($"QSERVER can only receive up to {MaxCmdLen} bytes");
            // Room is left for the header, the encoded bytes are written after it, and Offset is
            // then moved back so the header can be written in front.
            buf.Offset += cHeaderBytes;
            buf.Size = DbEncoding.GetByteCount(cmd);
            DbEncoding.GetBytes(cmd, 0, cmd.Length, buf.Buffer, buf.Offset);
            buf.Offset -= cHeaderBytes;
            // The header holds the character count, low part first: 300 characters give 44, 1 with
            // base 0x100 and 44, 2 with base 0x80.
            buf.Buffer[buf.Offset + 0] = (byte)((cmd.Length) % HeaderBaseNumber);
            buf.Buffer[buf.Offset + 1] = (byte)((cmd.Length) / HeaderBaseNumber);
        }
        public void BuildCmdBuffer(DBEnums.NordazaDbCsIaOp op, string msg, ByteBuffer buf)
        {
            Data.Extensions.ThrowIfTrue((DBEnums.NordazaDbCsIaOp.Disconnect != op && string.IsNullOrEmpty(msg)),
                "Empty command is not allowed");
            // The operation code is sent as the first character of the text, so it counts toward
            // the length.
            BuildCmdBuffer(((char)op) + msg, buf);
        }

        public int ParseCharCount(byte b0, byte b1)
        {
            return HeaderBaseNumber * b1 + b0;
        }

        public string ParseReplyBuffer(DBEnums.NordazaDbCsIaOp op, ByteBuffer buf)
        {
            return rDbCsIa.ParseReply(op, buf, DbEncoding);
        }
    }
}
