/*
 * Runs a TLS server on the context's port. The constructor creates and starts the listener with
 * server socket options, and Listen accepts clients in a loop until the token is cancelled. For
 * each accepted client, the inner lambda sets socket options, has the subclass create a session,
 * waits for StartTransmit to finish, and then disposes the session and the client. SendException
 * is passed as the handler to both Ex calls.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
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
    public abstract class ASslServer : ASslHandShake
    {
        private readonly TcpListener rServer;
        private readonly NordazaSocketOption rBso = new NordazaSocketOption();

        protected abstract ASslSession CreateSession(TcpClient remoteClient);

        public ASslServer(SslContextServer context) : base(context)
        {
            this.rServer = TcpListener.Create(this.ContextServer.Port);
            this.rBso.Set(this.rServer.Server, true);
            // Start runs in the constructor, so the port is bound as soon as the server object
            // exists.
            this.rServer.Start();
        }

        public Task Listen(CancellationToken stoppingToken)
        {
            return Task.Run(
                () =>
                {
                    // The token is checked only between accepts, and AcceptTcpClient blocks, so
                    // cancellation takes effect after the next accept returns or fails.
                    while (!stoppingToken.IsCancellationRequested)
                    {
                        Ex.Try(
                            () =>
                            {
                                var remoteClient = this.rServer.AcceptTcpClient();
                                Ex.TryTask(
                                    () =>
                                    {
                                        using (remoteClient)
                                        {
                                            this.rBso.Set(remoteClient.Client);
                                            using (var remoteCSession = this.CreateSession(remoteClient))
                                            {
                                                // Waiting here keeps the client and the session open
                                                // until the relay completes; without the wait, the
                                                // using blocks would dispose them at once.
                                                remoteCSession.StartTransmit().Wait();
                                            }
                                        }
                                    }, this.SendException);
                            }, this.SendException);
                    }
                });
        }

        protected override void OnDisposing(Boolean isDisposingManagedResources)
        {
            // Stopping the listener also makes a pending AcceptTcpClient in Listen fail.
            Ex.Try(rServer.Stop);
        }
    }
}
