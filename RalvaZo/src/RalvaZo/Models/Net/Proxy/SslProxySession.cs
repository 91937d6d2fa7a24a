/*
 * Relays one TLS client connection to a plain TCP target. StartTransmit connects to the proxy
 * endpoint and copies bytes in both directions until one direction finishes. Failures while
 * connecting or copying are handed to SendException inside the task.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using RalvaZo.Models.Data;
using RalvaZo.Models.Net.Ssl;
using RalvaZo.Models.Utils;

namespace RalvaZo.Models.Net.Proxy
{
    public class SslProxySession : ASslSession
    {
        protected readonly IpEndPoint rEpProxy;

        public SslProxySession(ASslServer server, TcpClient remoteClient, IpEndPoint epProxy) :
            base(server, remoteClient)
        {
            this.rEpProxy = epProxy;
            // ExceptionCaught events from this session are forwarded to the server's
            // SendException.
            this.ExceptionCaught += server.SendException;
        }

        public override Task StartTransmit()
        {
            return Task.Run(
                async () =>
                {
                    try
                    {
                        var ep = this.rEpProxy.GetIpEndPoint();

                        using (var pc = new TcpClient())
                        {
                            pc.Connect(ep.Address, ep.Port);

                            var bso = new NordazaSocketOption();
                            bso.Set(pc.Client);

                            // WhenAny completes as soon as either copy ends, and leaving the using
                            // block then disposes the TcpClient, which closes the target
                            // connection.
                            await Task.WhenAny(
                                pc.GetStream()
                                    .CopyToAsync(
                                        this.RemoteClientStream),
                                this.RemoteClientStream.CopyToAsync(pc.GetStream()));
                        }
                    }
                    catch (Exception ex)
                    {
                        this.SendException(ex);
                    }
                });
        }
    }
}
