/*
 * Adds the server-side TLS inputs to SslContext: the server certificate, whether clients must
 * present a certificate, and the port that ASslServer listens on.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace RalvaZo.Models.Net.Ssl
{
    public class SslContextServer : SslContext
    {
        public X509Certificate Certificate { get; }

        public bool ClientCertificateRequired { get; }

        /// <summary>
        /// ASslServer passes this port to TcpListener.Create, which listens on every local address.
        /// </summary>
        public int Port { get; }

        public SslContextServer(SslProtocols protocols, RemoteCertificateValidationCallback certificateValidationCallback,
            bool checkCertificateRevocation, X509Certificate certificate, bool clientCertificateRequired,
            int port) : base(protocols, certificateValidationCallback, checkCertificateRevocation)
        {
            this.Certificate = certificate;
            this.ClientCertificateRequired = clientCertificateRequired;
            this.Port = port;
        }
    }
}
