/*
 * Holds the TLS settings shared by client and server setups: the allowed protocols, an optional
 * certificate validation callback, and whether certificate revocation is checked.
 */
using System.Net.Security;
using System.Security.Authentication;

namespace RalvaZo.Models.Net.Ssl
{
    public class SslContext
    {
        public SslProtocols Protocols { get; }

        /// <summary>
        /// When null, ASslSession and SslClient create their SslStream without a validation
        /// callback.
        /// </summary>
        public RemoteCertificateValidationCallback CertificateValidationCallback { get; }

        public bool CheckCertificateRevocation { get; }

        public SslContext(SslProtocols protocols, RemoteCertificateValidationCallback certificateValidationCallback,
            bool checkCertificateRevocation)
        {
            this.Protocols = protocols;
            this.CertificateValidationCallback = certificateValidationCallback;
            this.CheckCertificateRevocation = checkCertificateRevocation;
        }
    }
}
