/*
 * Wraps one TCP socket with three operations: a connect that has a time limit, a send loop that
 * writes until the buffer is drained, and a receive loop that reads until an end-flag check
 * passes. Connected only means that a socket object is held, so Disconnect, which closes the
 * socket and clears it, lets Connect be called again. Send and Recv retry transient socket errors
 * a limited number of times, disconnect on network-level errors, and then rethrow.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RalvaZo.Models.Database;
using RalvaZo.Models.Status;

namespace RalvaZo.Models.Net
{
	public sealed class NordazaSocket
	{
		private Socket TcpSocket;

		public Boolean Connected
		{
			get { return TcpSocket != null; }
		}

		public NordazaSocket()
		{
		}

		/// <summary>
		/// Please call this sequential
		/// </summary>
		public void Connect(IPEndPoint remoteEP)
		{
			NordazaChecker.CheckNonconnection(Connected, this);

			// The socket takes the address family of the target, so both IPv4 and IPv6 endpoints
			// can be used.
			TcpSocket = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

			try
			{
				TcpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, 1000);
				TcpSocket.NoDelay = true; // Turns off Nagle Algorithm
				// In non-blocking mode Connect either returns at once or throws WouldBlock or
				// InProgress, and the catch turns that into a poll with a time limit.
				TcpSocket.Blocking = false;
				TcpSocket.Connect(remoteEP);
				TcpSocket.Blocking = true;
			}
			catch (SocketException exception)
			{
				if (exception.SocketErrorCode.Equals(SocketError.WouldBlock)
				    || exception.SocketErrorCode.Equals(SocketError.InProgress))
				{
					// 3 * 1000 * 1000 microseconds is three seconds, and a socket that becomes
					// writable means the connection has completed.
					if (TcpSocket.Poll(3 * 1000 * 1000, SelectMode.SelectWrite))
					{
						TcpSocket.Blocking = true;
						return;
					}

					// When the poll times out, the original exception is replaced by one with code
					// 10060.
					exception = new SocketException(10060);
				}

				// Any other failure closes the half-open socket, so Connected is false before the
				// error propagates.
				this.Disconnect();

				throw exception;
			}
			catch (Exception exception)
			{
				this.Disconnect();

				throw exception;
			}
		}

		public void Connect(String host, Int32 port)
		{
			this.Connect(new IpEndPoint(host, port).GetIpEndPoint());
		}

		/// <summary>
		/// Shutdown and Disconnect errors are swallowed, but the finally block closes the socket
		/// and clears the field, so calling Disconnect again just returns.
		/// </summary>
		public void Disconnect()
		{
			if (TcpSocket == null)
			{
				return;
			}

			try
			{
				TcpSocket.Shutdown(SocketShutdown.Both);
				TcpSocket.Disconnect(false);
			}
			/* ignored */
			catch (Exception) { }
			finally
			{
				TcpSocket.Close();
				TcpSocket = null;
			}
		}

		public void Send(ByteBuffer buf)
		{
			NordazaChecker.CheckConnection(Connected, this);

			int length;

			// errTime is shared by the whole call and is not reset after a successful chunk. Ten
			// transient errors are retried with a 10 ms pause each, and the eleventh is rethrown.
			Int32 errTime = 10;
			while (buf.Size > 0)
			{
				// Each chunk waits up to six seconds for the socket to become writable, and
				// otherwise fails with code 10060 without disconnecting.
				if (!TcpSocket.Poll(6 * 1000 * 1000, SelectMode.SelectWrite))
				{
					throw new SocketException(10060);
				}

				try
				{
					length = TcpSocket.Send(buf.Buffer, buf.Offset, buf.Size, SocketFlags.None);

					// A zero-byte send is treated as an error with code 10064.
					if (length == 0)
					{
						throw new SocketException(10064);
					}

					// Only Offset advances here, so the loop ends only when ByteBuffer reports
					// Size as zero.
					buf.Offset += length;
				}
				catch (SocketException exception)
				{
					if (ShouldTryAgain(exception))
					{
						Thread.Sleep(10);
						if (errTime-- < 1)
						{
							throw exception;
						}

						continue;
					}

					// Network-level errors drop the socket so that the next Connect starts fresh;
					// other errors leave it open.
					if (HasNetworkProblem(exception))
					{
						this.Disconnect();
					}

					throw exception;
				}
			}
		}

		public void Recv(ByteBuffer buf, Byte[] recvEndFlags)
		{
			NordazaChecker.CheckConnection(Connected, this);

			int length;

			Int32 errTime = 10;
			while (true)
			{
				try
				{
					// ReserveAvailable(4096) runs before each read, and the received bytes are
					// written into the buffer's free space starting at SizeOffset.
					buf.ReserveAvailable(4096);

					length = TcpSocket.Receive(buf.Buffer, buf.SizeOffset, buf.Available, SocketFlags.None);

					// A zero-length receive means the peer closed the connection, and it is
					// reported as code 10064.
					if (length == 0)
					{
						throw new SocketException(10064);
					}

					buf.Size += length;

					// Reading stops only when CheckFlagEnd accepts the accumulated data against
					// recvEndFlags.
					if (NordazaDbCsIa.CheckFlagEnd(buf, recvEndFlags))
					{
						break;
					}
				}
				catch (SocketException exception)
				{
					if (ShouldTryAgain(exception))
					{
						Thread.Sleep(10);
						if (errTime-- < 1)
						{
							throw exception;
						}

						continue;
					}

					if (HasNetworkProblem(exception))
					{
						this.Disconnect();
					}

					throw exception;
				}
			}
		}

		private Boolean ShouldTryAgain(SocketException ex)
		{
			return (ex.SocketErrorCode.Equals(SocketError.TryAgain)
			        || ex.SocketErrorCode.Equals(SocketError.WouldBlock)
			        || ex.SocketErrorCode.Equals(SocketError.Interrupted));
		}

		/// <summary>
		/// Only these codes lead to Disconnect in Send and Recv; all other socket errors leave the
		/// socket open.
		/// </summary>
		private Boolean HasNetworkProblem(SocketException ex)
		{
			return (ex.SocketErrorCode.Equals(SocketError.NetworkReset)
			        || ex.SocketErrorCode.Equals(SocketError.NetworkDown)
			        || ex.SocketErrorCode.Equals(SocketError.NetworkUnreachable)
			        || ex.SocketErrorCode.Equals(SocketError.HostDown)
			        || ex.SocketErrorCode.Equals(SocketError.ConnectionAborted)
			        || ex.SocketErrorCode.Equals(SocketError.ConnectionRefused)
			        || ex.SocketErrorCode.Equals(SocketError.ConnectionReset));
		}
	}
}
