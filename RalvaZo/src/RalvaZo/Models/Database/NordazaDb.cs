/*
 * Runs the request-and-reply protocol for one server connection on top of ANordazaDb's state.
 * Connect opens the socket, sends the module joined with Vg and the code, and hands the reply to
 * TryParseServerInfo. Authenticate, Register, Change, Query and SocketUpload each send one
 * operation through SendWithReply. Each of these methods holds the lock on roSocket for the whole
 * exchange, and SendWithReply blocks session operations until the security level marks the session
 * authenticated. A stream close by the peer runs disconnect without sending a goodbye.
 */
using System;
using System.Linq;
using RalvaZo.Models.Data;
using RalvaZo.Models.Status;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Net;
using static RalvaZo.Models.Data.Extensions;
using static RalvaZo.Models.Database.DBEnums;

namespace RalvaZo.Models.Database
{
    [DbApi(DbApi.Nordaza)]
    internal sealed class NordazaDb : ANordazaDb, IDb, ISocketTimeout, IDisposable
    {
        public void Connect(IDbConnectInfo connInfo)
        {
            lock (roSocket)
            {
                // The check runs inside the lock, so two concurrent connects cannot both pass the
                // not-connected check.
                NordazaChecker.CheckNonconnection(Connected.Value, this);
                roSocket.Connect(new IpEndPoint(connInfo.Host, connInfo.Port));
                roSocket.Stream.Closed += OnStreamClosed;
                try
                {
                    string info = SendWithReply(NordazaDbCsIaOp.Connect, $"{CombineUciVg(connInfo.Module, connInfo.Vg)}/{connInfo.Code}");
                    // TryParseServerInfo may call Query, which takes the same lock again; Monitor
                    // locks are reentrant on one thread, so this does not block.
                    TryParseServerInfo(info);
                }
                catch (Exception ex)
                {
                    // A failed handshake closes the socket before the exception is rethrown, so
                    // Connect does not leave a half-open connection.
                    roSocket.Disconnect();
                    throw ex;
                }
                NordazaChecker.CheckConnection(Connected.Value, this);
            }
        }

        private void OnStreamClosed()
        {
            // The peer has already closed the stream, so no Disconnect message is sent.
            disconnect(false);
        }

        private void disconnect(bool shouldSayGoodbye = true)
        {
            Ex.Try(() =>
            {
                if (Connected.Value)
                    StackTrace.WriteLine(() => GetType()?.Name + " disconnecting");
                lock (roSocket)
                {
                    try
                    {
                        // The goodbye goes only to an authenticated session, because SendWithReply
                        // rejects Disconnect otherwise.
                        if (Connected.Value && IsAuthenticated && shouldSayGoodbye)
                            SendWithReply(NordazaDbCsIaOp.Disconnect, string.Empty);
                    }
                    finally
                    {
                        // Unsubscribing before the socket is closed means a Closed event raised by
                        // this close does not call disconnect again.
                        if (roSocket.Stream != null)
                            roSocket.Stream.Closed -= OnStreamClosed;
                        roSocket.Disconnect();
                        NordazaChecker.CheckNonconnection(Connected.Value, this);
                    }
                }
            });
        }

        public void Disconnect()
        {
            disconnect(true);
        }

        /// <summary>
        /// Null fields become empty, and any '/' is rejected because '/' separates the fields; for
        /// example, user, pass and an empty id join to user/pass/.
        /// </summary>
        private string getInfos(string[] infos)
        {
            infos = infos
                .Select(x => x ?? string.Empty)
                .ToArray();
            char[] sep = new char[] { '/' };
            foreach (var info in infos)
            {
                for (int i = 0; i < info.Length; i++)
                {
                    var c = info[i];
                    if (sep.Contains(c))
                        throw MsgCode.IsForbidden.TryGetException($"'{c}'");
                }
            }
            return string.Join("/", infos);
        }

        public void Authenticate(IDbAuthenticateInfo authInfo)
        {
            lock (roSocket)
            {
                NordazaChecker.CheckConnection(Connected.Value, this);
                // The device id is sent only at security level 3; at other levels the third field
                // is empty, so the message still has three fields.
                string[] infos = new[]
                {
                    authInfo.Username,
                    authInfo.Password,
                    3 == SecurityLevel ? authInfo.DeviceUniqueId : string.Empty,
                };
                SendWithReply(NordazaDbCsIaOp.Authenticate, getInfos(infos));
                // The session is marked authenticated directly, without changing SecurityLevel.
                IsAuthenticated = true;
            }
        }

        public void Register(IDbRegisterInfo info)
        {
            lock (roSocket)
            {
                NordazaChecker.CheckConnection(Connected.Value, this);
                // The nine fields go in a fixed order; the birth date is written as a two-digit
                // day and month and a four-digit year, separated by dots.
                string[] infos = new[]
                {
                    info.IdentNumber,
                    info.Surname,
                    info.Forenames,
                    info.DateOfBirth.ToString("dd.MM.yyyy"),
                    info.Username,
                    info.DeviceUniqueId,
                    info.Password,
                    info.Email,
                    info.Language
                };
                SendWithReply(NordazaDbCsIaOp.Register, getInfos(infos));
            }
        }

        public void Change(string uci, string vg)
        {
            lock (roSocket)
            {
                NordazaChecker.CheckConnection(Connected.Value, this);
                string infoMsg = CombineUciVg(uci, vg);
                string info = SendWithReply(NordazaDbCsIaOp.Change, infoMsg);
                // The reply carries the new level, with the current level as the fallback when it
                // does not parse; the setter also recomputes IsAuthenticated, so any level other
                // than 1 ends the authenticated state.
                SecurityLevel = (int)info.ToIndex(SecurityLevel);
            }
        }

        public override string Query(string cmd)
        {
            lock (roSocket)
            {
                NordazaChecker.CheckConnection(Connected.Value, this);
                return SendWithReply(NordazaDbCsIaOp.Query, cmd);
            }
        }

        public string SocketUpload(string data)
        {
            lock (roSocket)
            {
                NordazaChecker.CheckConnection(Connected.Value, this);
                return SendWithReply(NordazaDbCsIaOp.SocketUpload, data);
            }
        }

        private string SendWithReply(NordazaDbCsIaOp op, string cmd)
        {
            // Connect, Authenticate and Register may run before authentication; the four session
            // operations listed here require it.
            if (!IsAuthenticated)
                if (NordazaDbCsIaOp.Disconnect == op
                    || NordazaDbCsIaOp.Change == op
                    || NordazaDbCsIaOp.SocketUpload == op
                    || NordazaDbCsIaOp.Query == op)
                    throw MsgCode.NoAuthenticationForSecurityLevel.TryGetException(SecurityLevel.ToString());
            // There is no lock here because every caller already holds the roSocket lock.
            return roSocket.Stream.WriteAndRead(op, cmd);
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            Disconnect();
        }
    }
}
