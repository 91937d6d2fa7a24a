/*
 * Writes server reply bytes into a ByteBuffer in the layouts the client parser reads back.
 * GenrtReply covers the status-only operations (connect, change, disconnect), and GenrtReplyQuery
 * covers query replies carrying text. Each method throws InvalidOperationException for any
 * operation it does not handle.
 */
using System;
using System.Text;
using RalvaZo.Models.Data;
using static RalvaZo.Models.Database.DBEnums;

namespace RalvaZo.Models.Database
{
    /// <summary>
    /// Builds replies in the format the client parser expects.
    /// </summary>
    public class NordazaDbCsIaServer : NordazaDbCsIa
    {
        public void GenrtReply(NordazaDbCsIaOp op, ByteBuffer buf, byte failReason = 0)
        {
            switch (op)
            {
                case NordazaDbCsIaOp.Connect:
                case NordazaDbCsIaOp.Change:
                case NordazaDbCsIaOp.Disconnect:
                    // A failReason of 0 means success; any nonzero value is written out as the
                    // reason byte.
                    if (0 == failReason)
                        buf.Append(cFlagSuccess);
                    else
                    {
                        buf.Append(cFlagFailure);
                        // Failure layout is '0', 1, reason; the client reads the reason from the
                        // third byte.
                        buf.Append(1);
                        buf.Append(failReason);
                    }
                    buf.Append(rFlagEnd);
                    break;
                default:
                    // Query replies carry text, so they must go through GenrtReplyQuery.
                    throw new InvalidOperationException($"{op}");
            }
        }

        public void GenrtReplyQuery(NordazaDbCsIaOp op, ByteBuffer buf, string reply,
            Encoding enc = null,
            bool isFailReason = false)
        {
            if (NordazaDbCsIaOp.Query == op)
            {
                buf.Append(cFlagSuccess);
                // With no encoding given, the text is encoded with cEncodingCp1252; the bytes are
                // the reason text or the query result, depending on isFailReason.
                byte[] cCogFailReason = (enc ?? cEncodingCp1252).GetBytes(reply);
                // Query reply: '1', then either 0,'0',reason or text,0,'1', ending with three zero
                // bytes.
                if(isFailReason)
                {
                    buf.Append(0);
                    buf.Append(cFlagFailure);
                    buf.Append(cCogFailReason);
                }
                else
                {
                    buf.Append(cCogFailReason);
                    buf.Append(0);
                    buf.Append(cFlagSuccess);
                }
                // Both the failure and the success layouts end with the same terminator.
                buf.Append(rFlagEndQuery);
            }
            else
                throw new InvalidOperationException($"{op}");
        }
    }
}
