/*
 * Reads reply bytes for each operation: whether the first byte reports success, where the
 * zero-byte delimiter lies in query replies, and, in ParseReply, how the whole window becomes text
 * or an exception. Connect replies report failure with '0' and a reason byte, and other operations
 * require '1'. Query replies also carry a delimiter whose following byte tells a result apart from
 * an error message.
 */
using System;
using System.Text;
using static RalvaZo.Models.Data.Extensions;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Status;
using RalvaZo.Models.Data;
using static RalvaZo.Models.Database.DBEnums;

namespace RalvaZo.Models.Database
{
    public class NordazaDbCsIaClient : NordazaDbCsIa
    {
        public bool? HasFlagSuccess(NordazaDbCsIaOp op, ByteBuffer buf)
        {
            if (1 > buf.Size)
                return null;
            // For Connect, any first byte other than '0' counts as success; other operations need
            // '1'.
            return NordazaDbCsIaOp.Connect == op ?
                (cFlagFailure != buf.Buffer[buf.Offset]) :
                (cFlagSuccess == buf.Buffer[buf.Offset]);
        }
        public int FindFlagException(NordazaDbCsIaOp op, ByteBuffer buf)
        {
            // Finds the first zero byte in the window; op is not consulted.
            return BufferUtil.Instance.BufferFind(buf.Buffer, buf.Offset, buf.Size, 0);
        }

        public bool HasFlagEnd(NordazaDbCsIaOp op, ByteBuffer buf)
        {
            return CheckFlagEnd(buf, op);
        }
        public string ParseReply(NordazaDbCsIaOp op, ByteBuffer buf, 
            Encoding enc = null)
        {
            if (buf.Size < 1)
                throw MsgCode.ServerRespondedWrongFormat.TryGetException();
            enc = enc ?? cEncodingCp1252;
            int offSet = buf.Offset;
            // size excludes the end marker; for Connect the first byte stays part of the returned
            // text, which is why the server-info parser ignores field 0.
            int size = buf.Size - GetFlagEnd(op).Length;
            if (NordazaDbCsIaOp.Connect == op)
            {
                if (cFlagFailure == buf.Buffer[buf.Offset])
                {
                    if (3 > buf.Size)
                        throw MsgCode.ServerRespondedWrongFormat.TryGetException();
                    // The reason code sits two bytes in, after the '0' flag and one more byte.
                    switch ((char)buf.Buffer[buf.Offset + 2])
                    {
                        case '1':
                            throw new NordazaException(NordazaStatus.NoActivation);
                        case '2':
                            throw new NordazaException(NordazaStatus.NoLicense);
                        case '3':
                            throw new NordazaException(NordazaStatus.NoUci);
                        default:
                            throw MsgCode.ServerRespondedErrorFlag.TryGetException();
                    }
                }
            }
            else
            {
                // Other operations skip their status byte, and on failure the remaining text
                // becomes the exception message.
                offSet += 1;
                size -= 1;
                if(cFlagSuccess != buf.Buffer[buf.Offset])
                {
                    if(size > 0)
                        throw new Exception(enc.GetString(buf.Buffer, offSet, size));
                    else
                        throw MsgCode.ServerRespondedErrorFlag.TryGetException();
                }
            }
            if (NordazaDbCsIaOp.Query == op)
            {
                int offsetExp = FindFlagException(op, buf);
                if (0 > offsetExp)
                    throw MsgCode.ServerRespondedNoErrorDelimiter.TryGetException();
                int start, end;
                bool throws = false;
                // For a reply of 1, abc, 0, 1 and then three zeros starting at index 0, the
                // delimiter is at 4, so abc from index 1 to 4 is returned. A byte other than '1'
                // after the delimiter instead takes the text between it and the end marker and
                // throws that text.
                if (cFlagSuccess == buf.Buffer[offsetExp + 1])
                {
                    start = buf.Offset + 1;
                    end = offsetExp;
                }
                else
                {
                    start = offsetExp + 2;
                    end = buf.SizeOffset - rFlagEndQuery.Length;
                    throws = true;
                }
                // Leading bytes of value 12 are skipped before decoding.
                while (12 == buf.Buffer[start])
                    start++;
                var reply = enc.GetString(buf.Buffer, start, end - start);
                if (throws)
                    throw new NordazaInternalDbException(reply);
                else
                    return reply;
            }
            // Non-query replies return the text between the status byte and the end marker, or an
            // empty string when nothing lies between them.
            if (0 < size)
                return enc.GetString(buf.Buffer, offSet, size);
            return string.Empty;
        }
    }
}
