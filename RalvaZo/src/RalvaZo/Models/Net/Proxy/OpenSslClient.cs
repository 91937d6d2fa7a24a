/*
 * Adapts an OpenSslClientStream to ISslClient. The constructor opens the stream on the endpoint
 * and wraps it in a DbStream, and disposal closes that DbStream.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Net.Ssl;
using Void = System.Int32;
using Boolean = System.Boolean;
using SByteArr = System.SByte[];
using ByteArr = System.Byte[];

namespace RalvaZo.Models.Net.Proxy
{
    internal sealed class OpenSslClient : ADisposable, ISslClient
    {
        /// <summary>
        /// Both timeout properties are only stored, and nothing here applies them to a connection.
        /// </summary>
        public Nullable<Int32> SocketSendTimeout { get; set; }

        public Nullable<Int32> SocketReceiveTimeout { get; set; }

        /// <summary>
        /// Set to true once construction gets past Open, which throws when the stream reports an
        /// error.
        /// </summary>
        public Boolean HasHandsShaked { get; }

        public DbStream DbStream { get; }

        public Boolean CanRead { get { return false; } }

        public OpenSslClient(IpEndPoint ep, OpenSslClientStream oscStrem)
        {
            oscStrem.Open(ep);

            this.DbStream = new DbStream(oscStrem);

            this.HasHandsShaked = true;
        }

        protected override void OnDisposing(Boolean isDisposingManagedResources)
        {
            this.DbStream?.Close();
        }
    }
}
