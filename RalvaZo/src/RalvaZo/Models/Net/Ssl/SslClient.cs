/*
 * Opens a TCP connection to the context's endpoint, wraps it in an SslStream, runs the client
 * handshake and exposes the result as a DbStream. A background task started before connecting
 * disposes the TcpClient if DbStream is still null after 15 seconds. Any failure in the try block
 * disposes the partly built stream and client, then throws a new exception that names the endpoint
 * and wraps the cause.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Utils;
using Void = System.Int32;
using Boolean = System.Boolean;
using SByteArr = System.SByte[];
using ByteArr = System.Byte[];

namespace RalvaZo.Models.Net.Ssl
{
    public class SslClient : ASslHandShake, ISslClient
    {
        private readonly TcpClient Client;

        private Int32? socketSendTimeout;

        private Int32? socketReceiveTimeout;

        /// <summary>
        /// Setting a value stores it and also applies it to the TcpClient when one exists; setting
        /// null only changes the stored value.
        /// </summary>
        public Int32? SocketSendTimeout
        {
            get { return this.socketSendTimeout; }
            set
            {
                this.socketSendTimeout = value;
                if (this.socketSendTimeout != null && Client != null)
                {
                    this.Client.SendTimeout = this.socketSendTimeout.Value;
                }
            }
        }

        public Int32? SocketReceiveTimeout
        {
            get { return this.socketReceiveTimeout; }
            set
            {
                this.socketReceiveTimeout = value;
                if (this.socketReceiveTimeout != null && Client != null)
                {
                    this.Client.ReceiveTimeout = this.socketReceiveTimeout.Value;
                }
            }
        }

        private SslStream Stream { get; }

        public DbStream DbStream { get; }

        public Boolean HasHandsShaked
        {
            get
            {
                return Ex.Try(
                    () =>
                    {
                        return (this.Stream?.CanRead ?? false)
                               && (this.Stream?.CanWrite ?? false)
                               && this.Stream.IsAuthenticated;
                    },
                    false);
            }
        }

        public Boolean CanRead
        {
            get
            {
                // Polls for 10 microseconds. Per Socket.Poll, the result is true when data is
                // available or when the connection has been closed or reset.
                return Client?.Client.Poll(10, SelectMode.SelectRead) ?? false;
            }
        }

        public SslClient(SslContextClient context) : base(context)
        {
            // Address resolution happens before the try block, so its failures are not wrapped and
            // come before the timeout task starts.
            var ep = this.ContextClient.EndPoint.GetIpEndPoint();

            // start handshaking and encryption
            Client = new TcpClient();
            // Assigning each property to itself runs its setter, so a stored timeout is applied to
            // the new TcpClient.
            this.SocketSendTimeout = this.SocketSendTimeout;
            this.SocketReceiveTimeout = this.SocketReceiveTimeout;

            // interrupted is shared with the timeout task, so the catch can tell a failure after
            // the time limit from other errors.
            var interrupted = false;
            try
            {
                // timeout
                Task.Run(
                    () =>
                    {
                        Thread.Sleep(15000);
                        // DbStream is assigned only as the last step of a successful setup, so
                        // null here means that connecting or the handshake has not finished or has
                        // failed.
                        if (this.DbStream == null)
                        {
                            interrupted = true;
                            Client.Dispose();
                        }
                    });

                // try connecting to ep
                Client.Connect(ep.Address, ep.Port);

                // options for socket
                var bso = new NordazaSocketOption();
                // The shared socket options are applied once the connection is open and before the
                // SslStream is created over it.
                bso.Set(Client.Client);

                // ssl-stream
                this.Stream = this.Context.CertificateValidationCallback != null
                              ? new SslStream(Client.GetStream(), false, this.Context.CertificateValidationCallback)
                              : new SslStream(Client.GetStream(), false);

                // handshake
                this.ShakeHand(this.Stream);

                // bsStream
                this.DbStream = new DbStream(this.Stream);
            }
            catch (Exception exception)
            {
                // Disposes the SslStream first and then the TcpClient, and sets both to null so
                // that OnDisposing finds nothing left to release.
                if (Stream != null)
                {
                    Stream.Dispose();
                    Stream = null;
                }

                Client.Dispose();
                Client = null;

                // The timed-out message is used only for a SocketException with the Interrupted
                // code after the timer has set the flag; every other failure gets the
                // can-not-connect message.
                if (exception is SocketException sex && interrupted && SocketError.Interrupted == sex.SocketErrorCode)
                {
                    throw new Exception($"Connection to {ep.Address}:{ep.Port} timed out", exception);
                }

                throw new Exception($"Can not connect to {ep.Address}:{ep.Port}", exception);
            }
        }

        protected override void OnDisposing(Boolean isDisposingManagedResources)
        {
            this.Stream?.Dispose();
            this.Client?.Dispose();
        }
    }
}
