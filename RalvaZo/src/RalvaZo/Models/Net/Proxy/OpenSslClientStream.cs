/*
 * Maps Stream reads and writes onto three abstract calls that each take a plain buffer and a
 * length and return an error string. Open, Read and Write turn a non-empty error string into an
 * OpenSSLError exception. When the caller's offset is non-zero, the data goes through a reused
 * private buffer, so the abstract methods always receive data that starts at index zero. The
 * seeking, length, position, capability and Flush members all throw.
 */
using System;
using System.IO;
using RalvaZo.Models.Data;
using Void = System.Int32;
using Boolean = System.Boolean;
using SByteArr = System.SByte[];
using ByteArr = System.Byte[];

namespace RalvaZo.Models.Net.Proxy
{
    public abstract class OpenSslClientStream : Stream
    {
        private ByteArr Buffer;

        public override Boolean CanRead
        {
            get { throw MsgCode.IgnoredImplementation.TryGetException(); }
        }

        public override Boolean CanSeek
        {
            get { throw MsgCode.IgnoredImplementation.TryGetException(); }
        }

        public override Boolean CanWrite
        {
            get { throw MsgCode.IgnoredImplementation.TryGetException(); }
        }

        public override Int64 Length
        {
            get { throw MsgCode.IgnoredImplementation.TryGetException(); }
        }

        public override Int64 Position
        {
            get { throw MsgCode.IgnoredImplementation.TryGetException(); }
            set { throw MsgCode.IgnoredImplementation.TryGetException(); }
        }

        public override void Flush() => throw MsgCode.IgnoredImplementation.TryGetException();

        public override Int64 Seek(Int64 offset, SeekOrigin origin) =>
            throw MsgCode.IgnoredImplementation.TryGetException();

        public override void SetLength(Int64 value) => throw MsgCode.IgnoredImplementation.TryGetException();

        /// <summary>
        /// With offset 0 the caller's array is passed through as it is. Otherwise count bytes are
        /// copied into the private buffer, which is replaced only when it is shorter than count:
        /// offset 10 and count 100 copy bytes 10 to 109 into positions 0 to 99.
        /// </summary>
        private ByteArr GetBuffer(ByteArr buffer, Int32 offset, Int32 count)
        {
            // efficiently
            if (offset == 0)
            {
                return buffer;
            }

            // new buffer if required
            if ((this.Buffer?.Length ?? 0) < count)
            {
                this.Buffer = new Byte[count];
            }

            Array.Copy(buffer, offset, this.Buffer, 0, count);
            return this.Buffer;
        }

        private void ThrowErrors(String err)
        {
            if (!String.IsNullOrEmpty(err))
            {
                throw MsgCode.OpenSSLError.TryGetException(":" + Environment.NewLine + err);
            }
        }

        protected abstract String Open(String host, Int32 port);

        /// <summary>
        /// A null or empty return counts as success, and lenOut carries the number of bytes
        /// handled.
        /// </summary>
        protected abstract String Read(ByteArr buffer, Int32 lenIn, out Int32 lenOut);

        protected abstract String Write(ByteArr buffer, Int32 lenIn, out Int32 lenOut);

        public void Open(IpEndPoint ep)
        {
            this.ThrowErrors(this.Open(ep.Host, ep.Port));
        }

        public override Int32 Read(ByteArr buffer, Int32 offset, Int32 count)
        {
            var length = 0;
            var buf = this.GetBuffer(buffer, offset, count);

            this.ThrowErrors(this.Read(buf, count, out length));

            // Data that was read into the private buffer is copied back into the caller's array at
            // the requested offset.
            if (buf != buffer)
            {
                Array.Copy(buf, 0, buffer, offset, length);
            }

            return length;
        }

        public override void Write(ByteArr buffer, Int32 offset, Int32 count)
        {
            var length = 0;

            this.ThrowErrors(this.Write(this.GetBuffer(buffer, offset, count), count, out length));

            // A short write raises CannotWriteData with the written and requested counts instead
            // of returning, so callers do not loop on partial writes.
            if (length != count)
            {
                throw MsgCode.CannotWriteData.TryGetException($"({length}/{count})");
            }
        }
    }
}
