/*
 * Reads length-prefixed text messages from a stream, using asynchronous BeginRead and EndRead
 * calls. Each message starts with a fixed-size header whose first two bytes give a count through
 * the command builder. The body is then read into a reusable buffer and decoded with the builder's
 * encoding, and the resulting string is raised as Received. After that, the cycle returns to
 * reading a header. Closed fires when a read returns nothing or a read cannot be started.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Io;
using System;
using System.IO;

namespace RalvaZo.Models.Io
{
    public class NordazaClStream : AExHandler
    {
        #region Members

        public event Action<string> Received;
        public event Action Closed;

        private readonly Stream rStream;
        private readonly NordazaDbCmdBuilder rCmdBuilder = new NordazaDbCmdBuilder();
        private readonly byte[] rBuf = new byte[NordazaDbCmdBuilder.cHeaderBytes];
        private readonly ByteBuffer rBuffer = new ByteBuffer();

        #endregion

        public NordazaClStream(Stream stream)
        {
            this.rStream = stream;
            // Reading starts inside the constructor, so events can fire from read callbacks as
            // soon as the object exists.
            ListenRead();
        }

        private void ListenRead(int offset = 0)
        {
            // The offset travels through the lambda so the callback can add the bytes already held
            // to the new count.
            if (!Try(() => this.rStream.BeginRead(this.rBuf, offset, this.rBuf.Length - offset, ar => OnListenReadCallback(ar, offset), rStream)))
            {
                Closed?.Invoke();
            }
        }

        private void OnListenReadCallback(IAsyncResult result, int offset)
        {
            Int32 resultBytes = Ex.Try(() => this.rStream.EndRead(result));

            if (resultBytes < 1)
            {
                Closed?.Invoke();
                return;
            }

            // Example: the first read yields 1 byte, and the retry at offset 1 yields 1 more,
            // giving a total of 2.
            resultBytes += offset;

            if (NordazaDbCmdBuilder.cHeaderBytes == resultBytes)
            {
                rBuffer.Clear();
                rBuffer.Size = rCmdBuilder.ParseCharCount(rBuf[0], rBuf[1]);
                rBuffer.ReserveAvailable(rBuffer.Size);
                Read();
            }
            else if (1 == resultBytes)
            {
                // A one-byte partial header resumes reading at offset 1 to fetch the rest.
                ListenRead(resultBytes);
            }
            else
            {
                throw MsgCode.DebugFoundBug.TryGetException();
            }
        }

        private void Read()
        {
            if (!Try(() => this.rStream.BeginRead(rBuffer.Buffer, rBuffer.Offset, rBuffer.Size, OnReadCallback, rStream)))
            {
                Closed?.Invoke();
            }
        }

        private void OnReadCallback(IAsyncResult result)
        {
            Int32 readBytes = 0;

            Ex.Try(() => readBytes = this.rStream.EndRead(result));

            if (readBytes < 1)
            {
                Closed?.Invoke();
                return;
            }

            if (readBytes > rBuffer.Size)
            {
                throw MsgCode.DebugFoundBug.TryGetException();
            }

            rBuffer.Offset += readBytes;

            // The message is complete once Size reaches zero after Offset advances; otherwise
            // reading continues into the remaining space.
            if (0 == rBuffer.Size)
            {
                // Bytes from 0 to Offset form the message, and Try keeps a throwing handler from
                // stopping the next header read.
                Try(() => Received?.Invoke(this.rCmdBuilder.DbEncoding.GetString(rBuffer.Buffer, 0, rBuffer.Offset)));
                ListenRead();
            }
            else
            {
                Read();
            }  
        }
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            // Clearing the events drops every subscriber once the object is disposed.
            Received = null;
            Closed = null;
        }
    }
}
