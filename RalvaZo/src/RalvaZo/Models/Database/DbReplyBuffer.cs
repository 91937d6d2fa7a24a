/*
 * Builds each outgoing command into this buffer and, for query replies, decodes the bytes into
 * text as they arrive. StartWrite and StartRead reset the operation, the data window and the flags
 * before a send and before a reply read. CanContinueRead is called after bytes are added and
 * returns false once the end marker is seen. For queries, it consumes the success byte, the
 * zero-byte delimiter and the delimiter's flag byte along the way. ClearReply then turns the
 * collected state into the reply text or an exception and empties the buffer.
 */
using System;
using System.Linq;
using System.Text;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Data;
using static RalvaZo.Models.Database.DBEnums;

namespace RalvaZo.Models.Database
{
    public class DbReplyBuffer : ByteBuffer
    {
        public readonly NordazaDbCmdBuilder rCmdBuilder = new NordazaDbCmdBuilder();
        private readonly StringBuilder rReplyBuilder = new StringBuilder();
        private NordazaDbCsIaOp Op = NordazaDbCsIaOp.Disconnect;
        /// <summary>
        /// These stay null until the bytes that decide them have arrived; ClearReply treats a flag
        /// that is still null as a malformed reply.
        /// </summary>
        private bool? HasFlagSuccess;
        private bool? HasFlagException;

        public DbReplyBuffer(int capacity) : base(capacity)
        {
        }
        public DbReplyBuffer() : base()
        {
        }
        public void StartWrite(NordazaDbCsIaOp op, string cmd)
        {
            Op = op;
            Clear();
            rCmdBuilder.BuildCmdBuffer(op, cmd, this);
        }
        public void StartRead(NordazaDbCsIaOp op)
        {
            Op = op;
            Clear();
            rReplyBuilder.Clear();
            HasFlagSuccess = null;
            HasFlagException = null;
        }

        public bool CanContinueRead()
        {
            bool HasFlagEnd = rCmdBuilder.rDbCsIa.HasFlagEnd(Op, this);
            if (NordazaDbCsIaOp.Query == Op)
            {
                // The end marker is cut from the window first, so the zero-byte delimiter search
                // below cannot match the marker's zeros.
                if (HasFlagEnd)
                    Size -= NordazaDbCsIa.GetFlagEnd(Op).Length;
                else if (1 > Available)
                    return true;
                // The success byte is judged once, from the first reply byte, and then stepped
                // over.
                if (!HasFlagSuccess.HasValue)
                {
                    HasFlagSuccess = rCmdBuilder.rDbCsIa.HasFlagSuccess(Op, this);
                    if (HasFlagSuccess.HasValue)
                        Offset += 1;
                }
                if (HasFlagSuccess.GetValueOrDefault())
                {
                    if (HasFlagEnd || 0 < Available)
                    {
                        int _offset = 0, _size = 0;
                        if (0 < Size)
                        {
                            if (!HasFlagException.HasValue)
                            {
                                int flagExceptionOffset = rCmdBuilder.rDbCsIa.FindFlagException(Op, this);
                                if (-1 < flagExceptionOffset)
                                {
                                    // A delimiter sitting on the last byte leaves its flag byte
                                    // unread, so reading continues unless the end marker has
                                    // already arrived.
                                    if (flagExceptionOffset + 1 >= SizeOffset)
                                        return !HasFlagEnd;
                                    // A '1' after the zero delimiter means the text before it is
                                    // the result; any other byte means the text after the pair is
                                    // an error message, so anything collected so far is dropped.
                                    HasFlagException = NordazaDbCsIa.cFlagSuccess != Buffer[flagExceptionOffset + 1];
                                    if (HasFlagException.Value)
                                    {
                                        rReplyBuilder.Clear();
                                        Offset = flagExceptionOffset + 2;
                                    }
                                    else
                                    {
                                        // With the window holding abc, 0, '1', x from index 0, the
                                        // delimiter is at 3, so Size shrinks to 3 and abc is
                                        // appended, and the window is then moved to start at 5
                                        // with size 1.
                                        _offset = flagExceptionOffset + 2;
                                        _size = SizeOffset - _offset;
                                        Size -= SizeOffset - flagExceptionOffset;
                                    }
                                }
                            }
                            // Bytes of value 12 are skipped only at the start of the reply text,
                            // not at the start of later chunks.
                            if (1 > rReplyBuilder.Length)
                                while (0 < Size && 12 == Buffer[Offset])
                                    Offset++;
                            if (0 < Size)
                                rReplyBuilder.Append(rCmdBuilder.DbEncoding.GetString(Buffer, Offset, Size));
                            // Appended bytes leave the window: after a success delimiter the
                            // window keeps only what followed the flag byte, otherwise it is left
                            // empty.
                            Offset = _offset;
                            Size = _size;
                        }
                    }
                }
            }
            return !HasFlagEnd;
        }

        public string ClearReply()
        {
            string ret;
            if (NordazaDbCsIaOp.Query == Op)
            {
                try
                {
                    // The checks run in this order: no success byte, failure flag, no delimiter,
                    // then error text, each raising its own exception.
                    if(!HasFlagSuccess.HasValue)
                        throw MsgCode.ServerRespondedWrongFormat.TryGetException();
                    if(!HasFlagSuccess.Value)
                        throw MsgCode.ServerRespondedErrorFlag.TryGetException();
                    if (!HasFlagException.HasValue)
                        throw MsgCode.ServerRespondedNoErrorDelimiter.TryGetException();
                    ret = rReplyBuilder.ToString();
                    if (HasFlagException.Value)
                        throw new Status.NordazaInternalDbException(ret);
                }
                finally
                {
                    // The buffer and the text are emptied even when an exception leaves, so the
                    // next reply starts with nothing left over.
                    Clear();
                    rReplyBuilder.Clear();
                }
                return ret;
            }
            else
            {
                // Other operations are parsed in one pass over the whole window by
                // NordazaDbCsIaClient.ParseReply.
                return rCmdBuilder.ParseReplyBuffer(Op, this);
            }
        }
    }
}
