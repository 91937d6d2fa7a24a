/*
 * Runs request/reply exchanges over a Stream. NordazaDbCmdBuilder encodes each command and parses
 * its reply, and NordazaDbCsIa finds where each reply ends by its end flag. In callback mode the
 * constructor starts a read loop: WriteAndRead with callbacks queues a request state and writes it
 * under the write lock, and OnReadCallback pairs incoming replies with queued states in that same
 * order, carrying a partly received reply across reads as the async state. The blocking
 * WriteAndRead writes and then reads into the write buffer until the end flag appears. Close shuts
 * the stream and fails the in-progress request and every queued one.
 */
using RalvaZo.Models.Data;

using RalvaZo.Models.Diagnostics;

using System;
using static RalvaZo.Models.Database.DBEnums;
using System.IO;

namespace RalvaZo.Models.Database
{
    public class NordazaDbStream
    {
        /// <summary>
        /// One pending request: its op and command, the builder that encodes it and parses its
        /// reply, and the success and failure callbacks, both started through BeginInvoke inside
        /// Ex.Try.
        /// </summary>
        private class ReadWriteAsyncState
        {
            public readonly NordazaDbCsIaOp rOp;
            public readonly string rCmd;
            private readonly Action<string> rCallback;
            private readonly Action<Exception> rCallbackFail;
            public readonly NordazaDbCmdBuilder rCmdBuilder;

            public ReadWriteAsyncState(NordazaDbCsIaOp op, string cmd, Action<string> cb, Action<Exception> cbFail, NordazaDbCmdBuilder cmdBuilder)
            {
                rOp = op; rCmd = cmd; rCallback = cb; rCallbackFail = cbFail; rCmdBuilder = cmdBuilder;
            }

            public void BuildWriteBuffer(ByteBuffer buf)
            {
                rCmdBuilder.BuildCmdBuffer(rOp, rCmd, buf);
            }

            public void TryCallbackFail(Exception ex)
            {
                Ex.Try(delegate () {
                    return rCallbackFail?.BeginInvoke(ex, null, null);
                }, null);
            }

            /// <summary>
            /// Returns false while the buffer does not yet hold this op's end flag, so the caller
            /// keeps this state for the next read; otherwise it consumes exactly one reply and
            /// returns true, even when parsing failed.
            /// </summary>
            public bool TryCallback(ByteBuffer buf)
            {
                int endIndex = NordazaDbCsIa.FindFlagEnd(buf, rOp);
                if (endIndex < 0)
                {
                    return false;
                }

                //Calculate further data
                int extraStart = 0, extraSize = 0;
                // Bytes past the flag belong to later replies, so the buffer is narrowed to this
                // reply while parsing. With Offset 0, SizeOffset 30 and endIndex 20, extraStart is
                // 20, extraSize 10 and Size becomes 20; afterwards Offset 20 and Size 10 leave
                // only the following bytes.
                if (buf.SizeOffset > endIndex)
                {
                    extraStart = endIndex;
                    extraSize = buf.SizeOffset - endIndex;
                    buf.Size = endIndex - buf.Offset;
                }

                //Parse result
                bool hasEx = false;
                // A parse failure sets hasEx and goes to the failure callback; the buffer is still
                // advanced below so the following replies stay aligned with their requests.
                string reply = Ex.Try(delegate () {
                    return rCmdBuilder.ParseReplyBuffer(rOp, buf);
                }, string.Empty, delegate (Exception ex) {
                    hasEx = true;
                    TryCallbackFail(ex);
                });

                //Restore further data
                if (extraSize > 0)
                {
                    buf.Offset = extraStart;
                    buf.Size = extraSize;
                }
                else
                {
                    buf.Clear();
                }

                // The success callback is skipped after a parse failure, so each request gets at
                // most one callback from here.
                if (hasEx) return true;

                Ex.Try(delegate () { //using reply is isolated in TryCallbackFail
                    return rCallback?.BeginInvoke(reply, null, null);
                }, null);

                return true;
            }

            /// <summary>
            /// Runs the task with any exception sent to the failure callback; the bool from Ex.Try
            /// is what WriteAndRead uses to decide whether to take the request back.
            /// </summary>
            public bool Try(Action task)
            {
                return Ex.Try(task, TryCallbackFail);
            }
        }

        private readonly ByteBuffer rBufferRead;
        private readonly Stream rStream;
        /// <summary>
        /// True starts the background read loop in the constructor; false starts no read loop.
        /// </summary>
        private readonly bool rIsCb;
        /// <summary>
        /// Invoked by Close and then cleared, so a later close does not call it again.
        /// </summary>
        public Action ClosedHandler;
        private readonly ByteBuffer rBufferWrite = new ByteBuffer();

        /// <summary>
        /// Requests written but not yet answered, in write order; the read loop dequeues from it.
        /// </summary>
        private readonly TQueueStack<ReadWriteAsyncState> rQueueRead = new TQueueStack<ReadWriteAsyncState>();
        public readonly NordazaDbCmdBuilder rCmdBuilder = new NordazaDbCmdBuilder();

        public NordazaDbStream(Stream stream, bool isCb)
        {
            rStream = stream;
            rIsCb = isCb;
            if (rIsCb)
            {
                rBufferRead = new ByteBuffer();
                ListenRead();
            }
            else
            {
                rBufferRead = new ByteBuffer(0);
            }
        }

        /// <summary>
        /// Makes room for at least 4096 more bytes and reads into the free space after the data
        /// already held; the state passed along is the request whose reply is still incomplete, or
        /// null.
        /// </summary>
        private void ListenRead(ReadWriteAsyncState state = null)
        {
            rBufferRead.ReserveAvailable(4096);
            rStream.BeginRead(rBufferRead.Buffer, rBufferRead.SizeOffset, rBufferRead.Available, new AsyncCallback(OnReadCallback), state);
        }

        private void OnReadCallback(IAsyncResult ar)
        {
            // A stream that can no longer read, or a failing EndRead, yields 0 and so leads to
            // Close below.
            int readBytes = Ex.Try(delegate () {
                return rStream.CanRead ? rStream.EndRead(ar) : 0;
            }, 0);
            // A null state means no reply was in progress, so the next queued request is taken to
            // own these bytes.
            ReadWriteAsyncState state = ar.AsyncState as ReadWriteAsyncState;
            bool isStdMsgMode = state == null;
            // A read arriving with no pending request breaks the order pairing and cannot be
            // handled: the stream is closed as on a failed read.
            if (readBytes > 0 && isStdMsgMode && !rQueueRead.TryDequeue(out state)) { Close(null, new InvalidOperationException("Can not find state")); return; }

            if (readBytes < 1)
            {
                Trace.WriteLine($"{GetType()?.Name} readbytes={readBytes},CanRead={rStream.CanRead},CanWrite={rStream.CanWrite}");
                Close(state);
                return;
            }

            rBufferRead.Size += readBytes;

            // One read may complete several replies: after each complete one, the next queued
            // request is tried against the leftover bytes. When a reply is incomplete the loop
            // stops and that state is handed to the next read.
            while (state != null)
            {
                //Callback must dequeue and peek from async state if needed
                //Process callback(replies) not finished yet when it hits flag;
                if (!state.TryCallback(rBufferRead)) break;

                if (!rQueueRead.TryDequeue(out state)) { state = null; break; }
            }

            //Continue listening
            Ex.Try(delegate () {
                // If starting the next read fails, Close fails the in-progress request and the
                // rest of the queue.
                ListenRead(state);
            }, delegate (Exception ex) {
                Close(state, ex);
            });
        }

        /// <summary>
        /// Non-blocking request: the reply or an error arrives on cb or cbFail, and the reply comes
        /// only through the read loop that callback mode starts.
        /// </summary>
        public void WriteAndRead(NordazaDbCsIaOp op, string cmd, Action<string> cb, Action<Exception> cbFail)
        {
            ReadWriteAsyncState state = new ReadWriteAsyncState(op, cmd, cb, cbFail, rCmdBuilder);
            // Queueing, writing and taking back share the write lock, so requests are queued in
            // the order they are written.
            lock (rBufferWrite)
            {
                rQueueRead.Enqueue(state);

                //Process callback(replies) started when it hits flag;
                //Enqueue task in queue quickly to avoid pending readbytes.
                if (!state.Try(delegate () {
                    if (!rStream.CanWrite)
                    {
                        throw new Exception("Stream is not writable");
                    }

                    rBufferWrite.Clear();
                    state.BuildWriteBuffer(rBufferWrite);
                    rStream.Write(rBufferWrite.Buffer, rBufferWrite.Offset, rBufferWrite.Size);
                }))
                {
                    // A failed write has already reported to cbFail; taking the state back keeps
                    // it from being paired with another request's reply.
                    rQueueRead.Pop();
                }
            }
        }

        /// <summary>
        /// Blocking request: writes the command, then reuses the write buffer to read until the
        /// op's end flag is present, growing it 4096 bytes at a time. A zero-byte read closes the
        /// stream and throws EndOfStreamException; otherwise the parsed reply is returned.
        /// </summary>
        public string WriteAndRead(NordazaDbCsIaOp op, string cmd)
        {
            lock (rBufferWrite)
            {
                //Write
                rBufferWrite.Clear();
                rCmdBuilder.BuildCmdBuffer(op, cmd, rBufferWrite);
                rStream.Write(rBufferWrite.Buffer, rBufferWrite.Offset, rBufferWrite.Size);

                //Read
                rBufferWrite.Clear();
                while (!NordazaDbCsIa.CheckFlagEnd(rBufferWrite, op))
                {
                    rBufferWrite.ReserveAvailable(4096);
                    int readBytes = rStream.Read(rBufferWrite.Buffer, rBufferWrite.SizeOffset, rBufferWrite.Available);
                    if (readBytes < 1)
                    {                      
                        Close();
                        throw new EndOfStreamException("Stream is closed");
                    }
                    rBufferWrite.Size += readBytes;
                }

                //Result
                return rCmdBuilder.ParseReplyBuffer(op, rBufferWrite);
            }
        }

        /// <summary>
        /// Without an exception, pending requests get an EndOfStreamException. The state passed in
        /// is failed first, since it has already left the queue, then every queued request in
        /// order.
        /// </summary>
        private void Close(ReadWriteAsyncState state, Exception ex = null)
        {
            Ex.Try(delegate () {
                rStream.Close(); ClosedHandler?.Invoke(); ClosedHandler = null;
                if (ex == null)
                {
                    ex = new EndOfStreamException("Stream is closed");
                }

                state?.TryCallbackFail(ex);
                while (rQueueRead.TryDequeue(out state))
                {
                    state?.TryCallbackFail(ex);
                }
            });
        }

        /// <summary>
        /// Passes no in-progress state, so only queued requests are failed.
        /// </summary>
        public void Close()
        {
            Close(null);
        }
    }
}
