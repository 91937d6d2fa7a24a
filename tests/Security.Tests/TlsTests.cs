/*
 * Sends database traffic through a TLS hop. A throwaway self-signed certificate is made with the
 * openssl CLI. An SslProxyServer on a free port terminates TLS and forwards to the shared test
 * database. An SslClient pins that exact certificate before sending a connect and a query.
 * Exceptions the proxy raises before cancellation are collected, and the list must stay empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using RalvaZo.Models.Database;
using RalvaZo.Models.Net;
using RalvaZo.Models.Net.Proxy;
using RalvaZo.Models.Net.Ssl;
using Xunit;

namespace Security.Tests
{
    [Collection("db")]
    public class TlsTests
    {
        private readonly NordazaServer rServer;
        public TlsTests(NordazaServer server) { rServer = server; }

        /// <summary>A self-signed certificate made with the openssl CLI (PKCS#12 with 3DES, which Mono reads).</summary>
        private static X509Certificate2 MakeCertificate()
        {
            var dir = Path.Combine(Path.GetTempPath(), "tls-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                foreach (var args in new[]
                {
                    "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=localhost -keyout k.pem -out c.pem",
                    "pkcs12 -export -in c.pem -inkey k.pem -out s.pfx -passout pass:test -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1",
                })
                {
                    using (var p = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
                    {
                        // Stderr is drained before waiting so openssl cannot stall on a full pipe;
                        // exit codes are not checked here.
                        p.StandardError.ReadToEnd();
                        p.WaitForExit();
                    }
                }
                // The pfx is read here, before the finally removes the temp directory together
                // with the key and certificate files.
                return new X509Certificate2(Path.Combine(dir, "s.pfx"), "test", X509KeyStorageFlags.Exportable);
            }
            finally { Directory.Delete(dir, true); }
        }

        [DbFact]
        public void QueryRunsThroughSslProxyServer()
        {
            var cert = MakeCertificate();
            var port = Ports.Free();

            var errors = new List<Exception>();
            using (var cts = new CancellationTokenSource())
            using (var proxy = new SslProxyServer(new SslContextServer(SslProtocols.Tls12, null, false, cert, false, port), new IpEndPoint("127.0.0.1", rServer.Port)))
            {
                // Only exceptions raised before cancellation are recorded; the lock serializes
                // adds from concurrent callbacks.
                proxy.ExceptionCaught += ex => { if (!cts.IsCancellationRequested) lock (errors) errors.Add(ex); };
                proxy.Listen(cts.Token);
                // The validation callback accepts only a certificate whose hash equals the
                // generated one, so the self-signed certificate passes without any chain of trust.
                var context = new SslContextClient(SslProtocols.Tls12, (s, c, chain, e) => c?.GetCertHashString() == cert.GetCertHashString(), false,
                    new X509CertificateCollection(), "localhost", new IpEndPoint("127.0.0.1", port));
                using (var client = new SslClient(context))
                {
                    Assert.True(client.HasHandsShaked);
                    Assert.Contains("GT.M", client.DbStream.WriteAndRead(DBEnums.NordazaDbCsIaOp.Connect, "TAF/"));
                    Assert.Equal("3", client.DbStream.WriteAndRead(DBEnums.NordazaDbCsIaOp.Query, "W 1+2"));
                }
                // Cancelling before the using blocks close flips the filter above, so errors from
                // tearing the proxy down are not counted.
                cts.Cancel();
            }
            Assert.Empty(errors);
        }
    }
}
