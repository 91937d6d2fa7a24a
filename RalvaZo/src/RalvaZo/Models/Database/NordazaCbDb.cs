/*
 * Manages a socket connection to a database server on top of ANordazaDb, sending every request
 * through a NordazaDbStream that matches replies to callbacks. Connect opens the socket, wires
 * stream closure to an asynchronous Disconnect, and then sends a connect request. That reply
 * supplies server info and the encoding used for later commands. Change and Query send further
 * requests after a connection check, and the blocking Query waits on an event until either
 * callback fires. Disconnect sends a disconnect request when connected and closes the socket
 * afterwards even if that request throws.
 */
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Data;
using RalvaZo.Models.Net;
using RalvaZo.Models.Status;

using System;
using static RalvaZo.Models.Database.DBEnums;
using System.Threading;
using System.Threading.Tasks;

namespace RalvaZo.Models.Database
{
    public class NordazaCbDb : ANordazaDb, Interface.ICbDb
    {
        private NordazaDbStream cbStream;

        /// <summary>
        /// True when an SSL protocol is set; setting true selects TLS 1.2, and setting false clears
        /// it.
        /// </summary>
        public bool UseSsl
        {
            get => SslProtocol.HasValue;
            set => SslProtocol = value ? System.Security.Authentication.SslProtocols.Tls12 : null;
        }

        public void Connect(Action onRs, Action<Exception> onEx, string host, int port, string uci, string vg, string code, int partSize)
        {
            Ex.Try(delegate () {
                NordazaChecker.CheckNonconnection(Connected.Value, this);
                roSocket.Connect(new IpEndPoint(host, port));
                // The stream is created in callback mode, so it starts listening for replies at
                // once.
                cbStream = new NordazaDbStream(roSocket.Stream.BaseStream, true);

                cbStream.ClosedHandler += delegate() {
                    //Should async because may this method is called already in Lock of Stream.WriteAndRead
                    Task.Run(delegate () {
                        Disconnect(null, null);
                    });
                };
                NordazaChecker.CheckConnection(roSocket.Connected, this);
                
                // Inside the reply handler, the socket's encoding is copied into the command
                // builder only after server info is parsed; if the request fails, the socket is
                // dropped before onEx is raised.
                SendWithReply(NordazaDbCsIaOp.Connect, CombineUciVg(uci, vg) + "/" + code, delegate (string info) {
                    TryParseServerInfo(info);
                    cbStream.rCmdBuilder.DbEncoding = roSocket.Stream.DbEncoding;

                    NordazaChecker.CheckConnection(Connected.Value, this);
                    onRs?.Invoke();
                }, delegate (Exception ex) {
                    roSocket.Disconnect();
                    onEx?.Invoke(ex);
                });

            }, onEx);
        }

        public void Disconnect(Action onRs, Action<Exception> onEx)
        {
            Ex.Try(delegate () {
                if (Connected.Value)
                {
                    StackTrace.WriteLine($"{this.GetType()?.Name} disconnecting");
                }

                try
                {
                    if (Connected.Value)
                    {
                        SendWithReply(NordazaDbCsIaOp.Disconnect, string.Empty, (Action)null, null);
                    }
                }
                finally
                {
                    // Runs even when the disconnect request throws, and then checks that the
                    // connection is reported closed.
                    roSocket.Disconnect();
                    NordazaChecker.CheckNonconnection(Connected.Value, this);
                }

                onRs?.Invoke();
            }, onEx);
        }

        public void Change(Action onRs, Action<Exception> onEx, string uci, string vg)
        {
            Ex.Try(delegate () {
                NordazaChecker.CheckConnection(Connected.Value, this);
                SendWithReply(NordazaDbCsIaOp.Change, CombineUciVg(uci, vg), onRs, onEx);
            }, onEx);
        }

        public void Query(Action<string> onRs, Action<Exception> onEx, string cmd)
        {
            Ex.Try(delegate () {
                // Checks the socket's own Connected flag, whereas Change checks Connected.Value.
                NordazaChecker.CheckConnection(roSocket.Connected, this);
                SendWithReply(NordazaDbCsIaOp.Query, cmd, onRs, onEx);
            }, onEx);
        }

        public override string Query(string cmd)
        {
            string reply = string.Empty;
            Exception ex = null;
            // Waits with no timeout until either callback sets the event; a failure is then
            // rethrown on the calling thread.
            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                Query(delegate (string reply1) {
                    reply = reply1;
                    mre.Set();
                }, delegate (Exception ex1) {
                    ex = ex1;
                    mre.Set();
                }, cmd);
                mre.WaitOne();
            }

            if (ex != null) throw ex;
            return reply;
        }

        private void SendWithReply(NordazaDbCsIaOp op, string cmd, Action<string> onRs, Action<Exception> onEx)
        {
            cbStream.WriteAndRead(op, cmd, onRs, onEx);
        }
        /// <summary>
        /// Adapts a parameterless success callback by ignoring the reply text.
        /// </summary>
        private void SendWithReply(NordazaDbCsIaOp op, string cmd, Action onRs, Action<Exception> onEx)
        {
            SendWithReply(op, cmd, delegate (string reply) {
                onRs?.Invoke();
            }, onEx);
        }
    }
}
