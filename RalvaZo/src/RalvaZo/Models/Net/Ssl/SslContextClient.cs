/*
 * Adds the client-side TLS inputs to SslContext: the client certificates, the expected server host
 * name, and the endpoint that SslClient resolves and connects to.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using RalvaZo.Models.Net;

namespace RalvaZo.Models.Net.Ssl
{
    public class SslContextClient : SslContext
    {
        public X509CertificateCollection Certificates { get; }

        public string TargetHost { get; }

        /// <summary>
        /// Resolved with GetIpEndPoint in the SslClient constructor, before the connection attempt.
        /// </summary>
        public IpEndPoint EndPoint { get; }

        public SslContextClient(SslProtocols protocols, RemoteCertificateValidationCallback certificateValidationCallback,
            bool checkCertificateRevocation, X509CertificateCollection certificates, string targetHost,
            IpEndPoint ep) : base(protocols, certificateValidationCallback, checkCertificateRevocation)
        {
            this.Certificates = certificates;
            this.TargetHost = targetHost;
            this.EndPoint = ep;
        }
    }
}
