/*
 * Authenticates an SslStream with whichever context subclass it was given: a server context drives
 * AuthenticateAsServer with its certificate, client-certificate flag, protocols and revocation
 * flag, and a client context drives AuthenticateAsClient with its target host and certificates.
 * After authentication, the negotiated protocol must be a subset of the context's allowed
 * Protocols. For example, with Tls12|Tls13 allowed and Tls12 negotiated, the bitwise AND gives
 * Tls12 and no exception is thrown.
 */
using System;
using System.Net.Security;
using RalvaZo.Models.Data;
using Void = System.Int32;
using Boolean = System.Boolean;
using SByteArr = System.SByte[];
using ByteArr = System.Byte[];

namespace RalvaZo.Models.Net.Ssl
{
    /// <summary>
    /// Runs the TLS handshake for either a server or client context and checks the negotiated
    /// protocol.
    /// </summary>
    public class ASslHandShake : AExHandler
    {
        public SslContext Context { get; }

        /// <summary>
        /// Null when the context is not a server context.
        /// </summary>
        public SslContextServer ContextServer { get { return this.Context as SslContextServer; } }

        /// <summary>
        /// Null when the context is not a client context.
        /// </summary>
        public SslContextClient ContextClient { get { return this.Context as SslContextClient; } }

        public ASslHandShake(SslContext context)
        {
            this.Context = context;
        }

        public void ShakeHand(SslStream sslStream)
        {
            // ssl
            if (this.Context as SslContextServer is SslContextServer ssCon)
            {
                sslStream.AuthenticateAsServer(ssCon.Certificate, ssCon.ClientCertificateRequired, ssCon.Protocols,
                    ssCon.CheckCertificateRevocation);
            }
            else if (this.Context as SslContextClient is SslContextClient scCon)
            {
                sslStream.AuthenticateAsClient(scCon.TargetHost, scCon.Certificates, scCon.Protocols,
                    scCon.CheckCertificateRevocation);
            }
            else
            {
                // A null context also reaches this branch, because both type tests fail on null.
                throw new Exception($"Unrecognizable \"{this.GetType().FullName}\"");
            }

            // checker
            Data.Extensions.ThrowIfTrue(!((sslStream.SslProtocol & this.Context.Protocols) == sslStream.SslProtocol),
                () => String.Format("SslProtocol.{0} is not supported", this.Context.Protocols));
        }
    }
}
