/*
 * Reads length-prefixed messages from a stream in a continuing asynchronous loop and raises
 * Received with each decoded message. Each message starts with a two-byte header, which may arrive
 * in two pieces, and its value sets how many body bytes to read next. The body is read until
 * complete, decoded with the builder's encoding, and the loop goes back to reading a header.
 * Closed is raised when a read cannot start or returns no bytes.
 */
using System;
using System.IO;
using RalvaZo.Models.Data;
using RalvaZo.Models.Utils;
using RalvaZo.Models.Diagnostics;
using static RalvaZo.Models.Database.DBEnums;
using static RalvaZo.Models.Data.Extensions;

namespace RalvaZo.Models.Database
{
    public class NordazaClStream : AExHandler
    {
        private readonly Stream rStream;
        private readonly NordazaDbCmdBuilder rCmdBuilder = new NordazaDbCmdBuilder();
        private readonly byte[] rBuf = new byte[NordazaDbCmdBuilder.cHeaderBytes];
        private readonly ByteBuffer rBuffer = new ByteBuffer();

        public event Action<string> Received;
        public event Action Closed;

        public NordazaClStream(Stream stream) : base()
        {
            rStream = stream;
            ListenRead();
        }
        private void ListenRead(int offset = 0)
        {
            if (!Try(() => rStream.BeginRead(rBuf, offset, rBuf.Length - offset, OnListenReadCallback, offset)))
                Closed?.Invoke();
        }

        private void OnListenReadCallback(IAsyncResult result)
        {
            int readBytes = Ex.Try(() => rStream.EndRead(result), 0);
            if (1 > readBytes)
            {
                Closed?.Invoke();
                return;
            }
            else if (NordazaDbCmdBuilder.cHeaderBytes == readBytes + (int)result.AsyncState)
            {
                rBuffer.Clear();
                // With base 0x100, header bytes 44 and 1 give 1 * 256 + 44 = 300 bytes to read.
                rBuffer.Size = rCmdBuilder.ParseCharCount(rBuf[0], rBuf[1]);
                rBuffer.ReserveAvailable(rBuffer.Size);
                Read();
                return;
            }
            else if(1 != readBytes)
            {
                throw MsgCode.DebugFoundBug.TryGetException();
            }
            // Only one header byte arrived, so the next read fills the second slot.
            ListenRead(readBytes);
        }
        private void Read()
        {
            if (!Try(() => rStream.BeginRead(rBuffer.Buffer, rBuffer.Offset, rBuffer.Size, OnReadCallback, rStream)))
                Closed?.Invoke();
        }

        private void OnReadCallback(IAsyncResult result)
        {
            int readBytes = 0;
            Ex.Try(() => readBytes = rStream.EndRead(result));
            if (1 > readBytes)
            {
                Closed?.Invoke();
                return;
            }
            else if (readBytes > rBuffer.Size)
            {
                throw MsgCode.DebugFoundBug.TryGetException();
            }
            // The completion check below relies on Size dropping as Offset advances; Size 0 means
            // the whole body has arrived.
            rBuffer.Offset += readBytes;
            if (0 == rBuffer.Size)
            {
                // The body is decoded from index 0 up to the advanced Offset, and a new header
                // read then begins.
                Try(() => Received?.Invoke(rCmdBuilder.DbEncoding.GetString(rBuffer.Buffer, 0, rBuffer.Offset)));
                ListenRead();
            }
            else
                Read();
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            Received = null;
            Closed = null;
        }
    }
}
