/*
 * Wraps a stream so that each member call first checks an optional cancellation token. All members
 * go through the stream property, which throws OperationCanceledException once cancellation is
 * requested; with no token, it never throws. Dispose is not overridden, so the wrapper leaves the
 * inner stream open.
 */
using System.IO;
using System.Threading;

namespace RalvaZo.Models.Data
{
	public sealed class RelayStream : Stream
	{
		private readonly CancellationToken? _streamCancellationToken;
		private readonly Stream _stream;
		private Stream stream
		{
			get
			{
				// The check runs before each call starts, not during a read or write that is
				// already under way.
				_streamCancellationToken?.ThrowIfCancellationRequested();
				return _stream;
			}
		}

		public override bool CanRead => stream.CanRead;
		public override bool CanSeek => stream.CanSeek;
		public override bool CanWrite => stream.CanWrite;
		public override long Length => stream.Length;

		public RelayStream(Stream stream, CancellationToken? ct)
		{
			_streamCancellationToken = ct;
			_stream = stream;
		}
		public RelayStream(Stream stream) : this(stream, null)
		{ }

		public override long Position
		{
			get => stream.Position;
			set => stream.Position = value;
		}

		public override void Flush() => stream.Flush();
		public override void SetLength(long value) => stream.SetLength(value);
		public override long Seek(long offset, SeekOrigin origin) => stream.Seek(offset, origin);

		public override int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);
		public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
	}
}
