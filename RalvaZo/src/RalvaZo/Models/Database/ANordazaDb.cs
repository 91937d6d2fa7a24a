/*
 * Holds the connection state shared by the database clients and turns the server's connect reply
 * into session settings. Reads of Connected are refreshed from roSocket, and when the value turns
 * false the Changed handler puts the command length limit, security level and charset flags back
 * to their defaults. TryParseServerInfo reads version, security level and charset from the
 * slash-separated connect reply. When those fields are missing, it asks the server for them
 * through the abstract Query, which a subclass supplies. The parsed version picks CmdMaxLen, and
 * the charset decides which encoding is handed to the socket.
 */
using System;
using System.Text;
using System.Security.Authentication;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Net;
using RalvaZo.Models.Interface;

namespace RalvaZo.Models.Database
{
    public abstract class ANordazaDb : ADisposable
    {
        /// <summary>
        /// These are the limits for newer and older servers; CmdMaxLen always stays 50 below
        /// whichever one applies.
        /// </summary>
        public const int cCmdMaxLen0 = 0x2000;
        public const int cCmdMaxLen1 = 0x800;

        private readonly EventValue<bool> rConnected;
        private readonly Action<bool> rConnectedHandler;
        public EventValue<bool> Connected
        {
            // Each read first pushes roSocket.Connected through the setter delegate that the
            // EventValue constructor filled in, so the returned value follows the socket's state.
            get
            {
                Ex.Try(() => rConnectedHandler(roSocket.Connected));
                return rConnected;
            }
        }
        public int? SocketSendTimeout
        {
            get => roSocket.SocketSendTimeout;
            set => roSocket.SocketSendTimeout = value;
        }
        public int? SocketReceiveTimeout
        {
            get => roSocket.SocketReceiveTimeout;
            set => roSocket.SocketReceiveTimeout = value;
        }
        public SslProtocols? SslProtocol
        {
            get => roSocket.SslProtocol;
            set => roSocket.SslProtocol = value;
        }
        public bool IsUtf8 { get; private set; }
        public Encoding DbEncoding
        {
            get => roSocket.DbEncoding;
            set
            {
                // UTF-8 reported by the server charset overrides any value set here; otherwise the
                // Encoding.UTF8 instance is passed on as null and any other value is passed
                // unchanged.
                if (IsUtf8)
                    roSocket.DbEncoding = Encoding.UTF8;
                else if (Encoding.UTF8 == value)
                    roSocket.DbEncoding = null;
                else
                    roSocket.DbEncoding = value;
            }
        }
        private int securityLevel = -1;
        public int SecurityLevel
        {
            get => securityLevel;
            // Only level 1 marks the session authenticated, so every change of level also replaces
            // IsAuthenticated.
            protected set { securityLevel = value; IsAuthenticated = 1 == securityLevel; }
        }
        public bool IsAuthenticated { get; protected set; }
        public int CmdMaxLen { get; private set; } = cCmdMaxLen1 - 50;
        protected readonly NordazaDbClient roSocket = new NordazaDbClient();
        protected double GtmVer = 5.5;

        public ANordazaDb() : base()
        {
            rConnected = new EventValue<bool>(false, ref rConnectedHandler);
            rConnected.Changed += () =>
            {
                // Resetting these on disconnect keeps a later connection from inheriting the
                // previous server's limit, level or charset.
                if (!Connected.Value)
                {
                    CmdMaxLen = cCmdMaxLen1 - 50;
                    SecurityLevel = (int)IntIndex.Invalid;
                    IsAuthenticated = false;
                    IsUtf8 = false;
                }
            };
        }
        public abstract string Query(string cmd);

        protected string CombineUciVg(string uci, string vg)
        {
            return string.IsNullOrEmpty(vg) ? uci : $"{uci},{vg}";
        }

        private void ParseGtmVer(string gtmver)
        {
            Trace.WriteLine(gtmver);
            var match = System.Text.RegularExpressions.Regex.Match(gtmver, ".*GT\\.M\\s+V(\\d+\\.\\d+-\\d+)\\s");
            MsgCodeExt.ThrowIfFalse(match.Success, MsgCode.GtmVersionMissing);
            // The dash is removed before parsing, so a token V6.3-014 becomes 6.3014, which is not
            // below 5 and gives CmdMaxLen 0x2000 - 50 = 8142, while V4.4-004 gives 4.4004 and
            // 0x800 - 50 = 1998.
            GtmVer = double.Parse(match.Groups[1].Value.Replace("-", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            Trace.WriteLine("GT.M V{0:0.0000}", GtmVer);
            if (GtmVer < 5)
                CmdMaxLen = cCmdMaxLen1 - 50;
            else
                CmdMaxLen = cCmdMaxLen0 - 50;
        }

        private void ParseCharset(string chset)
        {
            IsUtf8 = "UTF-8".Equals(chset.Trim().ToUpper());
            Trace.WriteLine($"$ZCHset={chset},IsUtf8={IsUtf8}");
            // Assigning null after IsUtf8 is updated lets the DbEncoding setter decide: UTF-8 when
            // the charset matched, otherwise null is passed to the socket.
            DbEncoding = null;
        }

        protected void TryParseServerInfo(string info)
        {
            Ex.Try(() =>
            {
                // With at least three parts, part 1 is the version text, part 2 the security level
                // (-1 when it does not parse) and part 3 the charset; part 0 is not read. A level
                // field of 3, for example, later makes Authenticate send the device id.
                string[] infos = info.Split('/');
                if (2 < infos.Length)
                {
                    Ex.Try(() => ParseGtmVer(infos[1]));
                    SecurityLevel = (int)infos[2].ToIndex(-1);
                    Ex.Try(() => ParseCharset(infos[3]));
                }
                else
                {
                    // Level 1 is set before the queries because it marks the session
                    // authenticated, and NordazaDb.SendWithReply refuses Query on an
                    // unauthenticated session.
                    SecurityLevel = 1;
                    TryFetchServerInfo();
                }
            });
        }
        private void TryFetchServerInfo()
        {
            // Each query has its own failure handler that writes the reason to the trace.
            Ex.Try(() => ParseGtmVer(Query("W $ZV")), (ex) =>
            {
                Trace.WriteLine("Failed to get GT.M version\n" + Ex.GetMessage(ex));
            });
            Ex.Try(() => ParseCharset(Query("W $ZCHset")), (ex) =>
            {
                Trace.WriteLine("Failed to get charset\n" + Ex.GetMessage(ex));
            });
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Connected?.Dispose();
        }
    }
}
