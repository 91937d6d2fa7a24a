/*
 * Wraps one database connection, either a plain TCP socket or an SSL client, and exposes it as a
 * DbStream with a settable encoding and socket timeouts. Connect first tears down any earlier
 * connection. It then picks the client type from SslProtocol, builds the stream and re-applies the
 * stored timeouts and encoding to the new client. Timeouts and encoding are kept in fields, so
 * they may be set before or after Connect. Disconnect and disposal close the stream first and then
 * the client.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;

using RalvaZo.Models.Database;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Data;
using RalvaZo.Models.Net.Proxy;
using RalvaZo.Models.Net.Ssl;

namespace RalvaZo.Models.Net
{
    public sealed class NordazaDbClient : ADisposable, ISocketTimeout
    {
        /// <summary>
        /// Compared with SslProtocol in Connect: OpenSslClient is chosen only for this exact value,
        /// and only when a factory is set.
        /// </summary>
        private const SslProtocols cTls13 = (SslProtocols)12288;
        private const int cPlainPort = 3500;

        /// <summary>
        /// Factory for the stream that OpenSslClient uses; while it is null, every SSL connection
        /// goes through SslProxyClient.
        /// </summary>
        public static Func<OpenSslClientStream> OpenSslClientStreamCreater;

        public DbStream Stream { get; private set; }

        private Encoding dbEncoding;
        public Encoding DbEncoding
        {
            // Falls back from the explicit value to the stream's encoding, then to ASCII, so the
            // getter never returns null.
            get { return dbEncoding ?? Stream?.DbEncoding ?? Encoding.ASCII; }
            set
            {
                dbEncoding = value;
                if (null == Stream) { return; }
                Stream.DbEncoding = value;
            }
        }

        public SslProtocols? SslProtocol = null;
        private bool UseSsl { get { return SslProtocol.HasValue; } }
        private ISslClient SslClient { get { return Client as ISslClient; } }
        private TcpClient TcpClient { get { return Client as TcpClient; } }

        private IDisposable Client;
        /// <summary>
        /// UseSsl is read at call time, so the client casts match only if SslProtocol is unchanged
        /// since Connect; a null anywhere along the way reports false.
        /// </summary>
        public bool Connected { get { return (UseSsl ? SslClient?.HasHandsShaked : TcpClient?.Connected) ?? false; } }
        /// <summary>
        /// In plain mode Poll waits 10 microseconds and returns true when data can be read or the
        /// peer has closed the connection.
        /// </summary>
        public bool CanRead { get { return (UseSsl ? SslClient?.CanRead : TcpClient?.Client.Poll(10, SelectMode.SelectRead)) ?? false; } }


        private int? socketSendTimeout;
        public int? SocketSendTimeout
        {
            get { return socketSendTimeout; }
            set
            {
                socketSendTimeout = value;
                if (null != SslClient) { SslClient.SocketSendTimeout = socketSendTimeout; }
                // A null value leaves the TCP socket's current timeout untouched, while the SSL
                // client receives the null.
                if (socketSendTimeout.HasValue && null != TcpClient) { TcpClient.SendTimeout = socketSendTimeout.Value; }
            }
        }

        private int? socketReceiveTimeout;
        public int? SocketReceiveTimeout
        {
            get { return socketReceiveTimeout; }
            set
            {
                socketReceiveTimeout = value;
                if (null != SslClient) { SslClient.SocketReceiveTimeout = socketReceiveTimeout; }
                if (socketReceiveTimeout.HasValue && null != TcpClient) { TcpClient.ReceiveTimeout = socketReceiveTimeout.Value; }
            }
        }

        internal NordazaDbClient() { }

        public void Connect(IpEndPoint ep)
        {
            // Releases any previous stream and client, so a reconnect starts from nothing.
            Disconnect();
            try
            {
                if (UseSsl)
                {
                    if (cTls13 == SslProtocol.Value && null != OpenSslClientStreamCreater)
                    {
                        Client = new OpenSslClient(ep, OpenSslClientStreamCreater());
                    }
                    else
                    {
                        Client = new SslProxyClient(ep, SslProtocol.Value);
                    }
                    Stream = SslClient.DbStream;
                }
                else
                {
                    // The plain socket connects to the endpoint obtained for cPlainPort rather
                    // than to ep itself.
                    var nep = ep.GetIpEndPoint(cPlainPort);
                    Client = new TcpClient();
                    TcpClient.Connect(nep.Address, nep.Port);
                    new NordazaSocketOption().Set(TcpClient.Client, false);
                    Stream = new DbStream(TcpClient.GetStream());
                }
                // Self-assignment runs the setters again, so timeouts stored before Connect reach
                // the newly created client.
                SocketSendTimeout = SocketSendTimeout;
                SocketReceiveTimeout = SocketReceiveTimeout;
                // Copies the field itself, null included, so the stream carries whatever encoding
                // was last set on this client.
                Stream.DbEncoding = dbEncoding;
            }
            catch (Exception ex) { Disconnect(); throw ex; }
        }

        /// <summary>
        /// The stream is closed before its client is disposed; both are then nulled, so repeated
        /// calls do nothing.
        /// </summary>
        public void Disconnect()
        {
            if (null != Stream) { Stream.Close(); Stream = null; }
            if (null != Client) { Client.Dispose(); Client = null; }
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Disconnect();
        }
    }
}
