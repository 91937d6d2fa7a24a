/*
 * Builds an SSL client that presents a certificate loaded from an embedded resource. It accepts
 * the server only when the server certificate's hash equals that same certificate's hash, ignoring
 * the reported policy errors. The resource and its password are read again each time X509Cert2 is
 * accessed.
 */
using System.Reflection;
using RalvaZo.Models.Cryptor;
using RalvaZo.Models.Net.Ssl;

namespace RalvaZo.Models.Net.Proxy
{
    //自我簽署憑證之挑選特用憑證流程的客端用類別
    /// <summary>
    /// 自我簽署憑證之挑選特用憑證流程的客端用類別
    /// </summary>
    internal class SslProxyClient : SslClient
    {
        /// <summary>
        /// One loaded certificate serves both as the client certificate and as the certificate the
        /// server must present.
        /// </summary>
        public SslProxyClient(IpEndPoint ep, System.Security.Authentication.SslProtocols protocols) : this(ep, protocols, new Cert().X509Cert2)
        {
        }

        //伺服器須出示同一張特用憑證
        private SslProxyClient(IpEndPoint ep, System.Security.Authentication.SslProtocols protocols, System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
            : base(new SslContextClient(protocols, (sender, c, chain, errors) => cert.GetCertHashString() == c?.GetCertHashString(), false,
                new System.Security.Cryptography.X509Certificates.X509CertificateCollection { cert }, ep.Host, ep))
        {
        }

    #region 處理自我簽署憑證作法
        /// <summary>
        /// *.client.pfx 通訊用憑證的存取類別
        /// </summary>
        private class Cert
        {
            //保護 cPass 的密碼雜湊字串
            private const string cPwHash = "CERT_PASSWORD_HASH_PLACEHOLDER";

            //憑證 *.client.pfx 檔的密碼，敝類的物件方法存取要經過 *.client.pfx 檔才能叫出 X509Certificate2 物件
            private const string cPass = "ENCRYPTED_CERT_PASSWORD_PLACEHOLDER";

            /// <summary>
            /// *.client.pfx 通訊用憑證的物件
            /// </summary>
            internal System.Security.Cryptography.X509Certificates.X509Certificate2 X509Cert2
            {
                get
                {
                    // The nested type's full name, cut at its last dot, gives the resource name.
                    // For example, "RalvaZo.Models.Net.Proxy.SslProxyClient+Cert" yields
                    // "RalvaZo.Models.Net.Proxy.client.pfx".
                    var wMultiel = GetType().FullName;
                    wMultiel = wMultiel.Substring(0, wMultiel.LastIndexOf(".")) + ".client.pfx";

                    using (var wStream = Assembly.GetExecutingAssembly()?.GetManifestResourceStream(wMultiel))
                    using (var wMemory = new System.IO.MemoryStream())
                    {
                        wStream.CopyTo(wMemory);

                        // The pfx password comes from decrypting cPass with cPwHash, trimmed of
                        // surrounding whitespace.
                        return new System.Security.Cryptography.X509Certificates.X509Certificate2(
                            wMemory.ToArray(), NordazaCryptor.Decrypt(cPass, cPwHash).Trim());
                    }
                }
            }
        }
    #endregion
    }
}
