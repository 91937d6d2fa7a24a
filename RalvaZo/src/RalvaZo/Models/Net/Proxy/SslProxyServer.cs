/*
 * Accepts TLS clients and gives each one an SslProxySession that forwards its traffic to one fixed
 * proxy endpoint.
 */
using System.Net.Sockets;
using RalvaZo.Models.Net.Ssl;

namespace RalvaZo.Models.Net.Proxy
{
    public class SslProxyServer : ASslServer
    {
        protected readonly IpEndPoint rEpProxy;

        public SslProxyServer(SslContextServer context, IpEndPoint epProxy) : base(context)
        {
            this.rEpProxy = epProxy;
        }

        protected override ASslSession CreateSession(TcpClient remoteClient)
        {
            return new SslProxySession(this, remoteClient, this.rEpProxy);
        }
    }
}
