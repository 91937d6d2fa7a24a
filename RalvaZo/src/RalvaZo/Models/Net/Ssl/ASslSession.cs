/*
 * Base class for one server-side TLS connection. The constructor wraps the client's network stream
 * in an SslStream, using the server context's validation callback when one is set, and runs the
 * server's handshake on it straight away. Subclasses implement StartTransmit for the data
 * exchange, and disposal disposes the SslStream.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;
using RalvaZo.Models.Data;
using RalvaZo.Models.Net;
using RalvaZo.Models.Utils;
using Void = System.Int32;
using Boolean = System.Boolean;
using SByteArr = System.SByte[];
using ByteArr = System.Byte[];

namespace RalvaZo.Models.Net.Ssl
{
    public abstract class ASslSession : AExHandler
    {
        public abstract Task StartTransmit();

        public ASslServer Server { get; }
        protected SslStream RemoteClientStream { get; }

        public ASslSession(ASslServer server, TcpClient remoteClient)
        {
            this.Server = server;
            // Passing false means that disposing the SslStream also closes the client's network
            // stream.
            this.RemoteClientStream = this.Server.Context.CertificateValidationCallback != null
                                      ? new SslStream(remoteClient.GetStream(), false,
                                          this.Server.Context.CertificateValidationCallback)
                                      : new SslStream(remoteClient.GetStream(), false);
            // The handshake runs in the constructor, so if it throws, ASslServer gets no session
            // object to run.
            this.Server.ShakeHand(this.RemoteClientStream);
        }

        public Boolean HasHandsShaked
        {
            get
            {
                return Ex.Try(
                    () =>
                    {
                        return (this.RemoteClientStream?.CanRead ?? false)
                               && (this.RemoteClientStream?.CanWrite ?? false)
                               && this.RemoteClientStream.IsAuthenticated;
                    },
                    false);
            }
        }

        protected override void OnDisposing(Boolean isDisposingManagedResources)
        {
            this.RemoteClientStream?.Dispose();
        }
    }
}
