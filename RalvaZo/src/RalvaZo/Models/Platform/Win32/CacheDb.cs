/*
 * Connects to a Caché database through the native msmapi32.dll functions declared in MsmApi32, on
 * Windows in a 32-bit process only. A static reference count makes the first instance initialize
 * the native library and the last disposed one run it down. The session id returned by login is
 * the connection state: zero means disconnected, and the Connected event value is refreshed from
 * it on each read. Login, logout, database switching and queries all lock the same handler object,
 * so on one instance they never overlap, and the single query buffer is reused under that lock.
 */
using System;
using System.Text;
using System.Security.Authentication;
using RalvaZo.Models.Data;
using RalvaZo.Models.Database;
using static RalvaZo.Models.Database.DBEnums;
using RalvaZo.Models.Diagnostics;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Status;

namespace RalvaZo.Models.Platform.Win32
{
    [DbApi(DbApi.Msm)]
    public sealed class CacheDb : ADisposable, IDb
    {
        /// <summary>
        /// Counts live instances across the whole process and is shared by all of them.
        /// </summary>
        private static readonly CountReference Ref = new CountReference();
        /// <summary>
        /// Zero when not connected. Values of 10000 and up are native error codes, and connect
        /// resets them to zero before the error leaves it.
        /// </summary>
        private int DbId;
        private const int cBufferSize = 2097152;
        /// <summary>
        /// Reused for every Query result, so it is only touched inside the lock.
        /// </summary>
        private readonly StringBuilder rBuffer = new StringBuilder(cBufferSize);
        public readonly EventValue<bool> rConnected;
        private readonly Action<bool> rConnectedHandler;
        private uint UDbId { get { return (uint)DbId; } }

        public EventValue<bool> Connected
        {
            get
            {
                // Feeds the current session state to rConnected's handler on each read, before the
                // value is returned.
                Ex.Try(() => { lock (rConnectedHandler) { rConnectedHandler(0 != DbId); } });
                return rConnected;
            }
        }

        public int? SocketSendTimeout { get; set; }
        public int? SocketReceiveTimeout { get; set; }
        public SslProtocols? SslProtocol
        {
            get { return null; }
            // Null is accepted and ignored; any actual protocol throws, because this backend has
            // no SSL.
            set { if (!value.HasValue) { return; } throw MsgCode.OperationNotSupported.TryGetException("SSL in Caché"); }
        }

        private Encoding dbEncoding;
        public Encoding DbEncoding
        {
            get { return dbEncoding ?? NordazaDbCsIa.cEncodingCp1252; }
            set { dbEncoding = value; }
        }

        public int CmdMaxLen { get { return 8142; } }
        public int SecurityLevel { get { return 1; } }
        /// <summary>
        /// There is no separate authentication step, so being logged in counts as authenticated.
        /// </summary>
        public bool IsAuthenticated { get { return Connected.Value; } }

        internal CacheDb()
        {
            DbId = 0;
            // The EventValue constructor fills rConnectedHandler through the ref parameter; the
            // handler then serves both as the update delegate and as the lock object.
            rConnected = new EventValue<bool>(false, ref rConnectedHandler);

            if (PlatformID.Win32NT != Environment.OSVersion.Platform) { throw new NotSupportedException(String.Format("{0} can not run on platform {1}", nameof(CacheDb), Environment.OSVersion.Platform)); }
            // A pointer size of four bytes means a 32-bit process, so only such a process gets
            // past this check.
            if (sizeof(int) != IntPtr.Size) { throw new NotSupportedException(String.Format("{0} can not run on {1} bit process", nameof(CacheDb), IntPtr.Size * 8)); }

            // Only the first live instance initializes the library; a non-zero result aborts
            // construction before the count is raised.
            if (!Ref.HasRef)
            {
                if (0 != (DbId = MsmApi32.msm_initialize()))
                {
                    throw new NordazaException(DbId);
                }
            }

            Ref.Increment();
        }

        private void connect(string host, int port, string uci, string vg, string code, int partSize)
        {
            lock (rConnectedHandler)
            {
                DbId = MsmApi32.msm_login(host, port, uci, vg, code);
                // Login results of 10000 and up are error codes. A missing UCI gets its own
                // message, anything else becomes a NordazaException, and finally clears DbId in
                // either case.
                if (10000 <= DbId)
                {
                    try
                    {
                        var ex = MsgCode.ErrorCodeOccurred.TryGetException("msmapi32.dll", DbId.ToString());
                        if (MsmApi32.MSM_NOSUCHUCI == DbId) { ex = MsgCode.NoSuchUci.TryGetException(ex, uci); throw ex; }
                        throw new NordazaException(DbId);
                    }
                    finally
                    {
                        DbId = 0;
                    }
                }
                // Zero is neither a session nor an error code, so it is treated as a malformed
                // reply.
                if (0 == DbId) { throw MsgCode.ServerRespondedWrongFormat.TryGetException(); }
                // here must succeed, no exception
                Host = host;
                Port = port;
                Code = code;
                PartSize = partSize;

                // short.MaxValue, 32767, is passed as the session timeout.
                MsmApi32.msm_timeout(UDbId, short.MaxValue);
                // Any non-zero partSize sets a part size of 1024 on the session.
                if (0 != partSize) { MsmApi32.msm_partsize(UDbId, 1024); }
            }
        }

        public void Connect(IDbConnectInfo connInfo)
        {
            // Fails if already connected, and afterward checks that login produced a session.
            NordazaChecker.CheckNonconnection(Connected.Value, nameof(CacheDb));
            connect(
                host: connInfo.Host,
                port: connInfo.Port,
                uci: connInfo.Module,
                vg: connInfo.Vg,
                code: connInfo.Code,
                partSize: connInfo.PartSize
            );
            NordazaChecker.CheckConnection(Connected.Value, nameof(CacheDb));
        }

        private void disconnect()
        {
            lock (rConnectedHandler)
            {
                // Logout is skipped when there is no session, so repeated calls are harmless.
                if (0 != DbId)
                {
                    MsmApi32.msm_logout(UDbId);
                    DbId = 0;
                }
            }
        }

        public void Disconnect()
        {
            // Errors from the logout or the check that follows go to Ex.Try instead of the caller.
            Ex.Try(() =>
            {
                disconnect(); NordazaChecker.CheckNonconnection(Connected.Value, nameof(CacheDb));
            });
        }

        public void Authenticate(IDbAuthenticateInfo authInfo)
        {
            throw MsgCode.OperationNotSupported.TryGetException($"Caché-{NordazaDbCsIaOp.Authenticate}");
        }

        public void Register(IDbRegisterInfo info)
        {
            throw MsgCode.OperationNotSupported.TryGetException($"Caché-{NordazaDbCsIaOp.Register}");
        }

        /// <summary>
        /// Requires a live session. Holding the lock across logout and login keeps queries off the
        /// half-switched connection. Monitor locks are reentrant, so the nested locks in disconnect
        /// and connect do not block.
        /// </summary>
        public void Change(string uci, string vg)
        {
            NordazaChecker.CheckConnection(Connected.Value, nameof(CacheDb));
            lock (rConnectedHandler)
            {
                disconnect();
                connect(Host, Port, uci, vg, Code, PartSize);
            }
            NordazaChecker.CheckConnection(Connected.Value, nameof(CacheDb));
        }

        public string Query(string cmd)
        {
            NordazaChecker.CheckConnection(Connected.Value, nameof(CacheDb));
            lock (rConnectedHandler)
            {
                rBuffer.Clear();
                // The native call writes its reply into rBuffer, up to cBufferSize characters.
                var res = MsmApi32.msm_xecute(UDbId, cmd, rBuffer, cBufferSize);
                var str = rBuffer.ToString();
                if (0 != res)
                {
                    // A connection error also ends the session, so Connected turns false before
                    // the exception is thrown.
                    if (MsmApi32.MSM_CONNERR == res) { Disconnect(); }
                    // A reply text becomes a NordazaInternalDbException that carries it; an empty
                    // reply gives a NordazaException with just the code.
                    throw (string.IsNullOrEmpty(str) ? (Exception)new NordazaException(res) : new NordazaInternalDbException(res, str));
                }
                return str;
            }
        }

        public string SocketUpload(string data)
        {
            throw new NotSupportedException();
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            // Returns when no instances are counted, so the count never goes below zero and
            // rundown runs only once.
            if (!Ref.HasRef) { return; }

            Disconnect();

            Ref.Decrement();
            // The last disposed instance shuts the native library down.
            if (!Ref.HasRef) { MsmApi32.msm_rundown(); }

            // Reading Connected refreshes the event value once more before it is disposed.
            Connected?.Dispose();
        }


        private string Host;
        private int Port;
        private string Code;
        private int PartSize;

        public static void ThrowIfNotSupported()
        {
            // PlatformID values from Unix upward are the non-Windows platforms. A 64-bit process
            // is rejected too, matching the constructor's pointer-size check.
            if ((int)PlatformID.Unix <= (int)Environment.OSVersion.Platform) { throw new NotSupportedException("Can not connect to a Caché database on " + Environment.OSVersion.Platform.ToString()); }
            if (Environment.Is64BitProcess) { throw new NotSupportedException("Can not connect to a Caché database on a x64 cpu"); }
        }
    }

    /// <summary>
    /// P/Invoke declarations for msmapi32.dll using the stdcall convention. The constants are its
    /// result codes: 0 is success, and values from MSM_BASE_ERROR up are errors.
    /// </summary>
    public class MsmApi32
    {
        public const string DllName = "msmapi32.dll";

        public const int MSM_SUCCESS = 0;
        public const int MSM_BASE_ERROR = 10000;
        public const int MSM_CONNERR = 10006;
        public const int MSM_TCPLIB = 10010;
        public const int MSM_TCPVER = 10011;
        public const int MSM_NOSUCHUCI = 10030;
        public const int MSM_M_ERROR = 10049;
        public const int MSM_DKFUL = 10067;
        public const int MSM_MODER = 10070;

        #region DllImport

        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_initialize", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_initialize();



        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_rundown", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_rundown();



        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_timeout", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_timeout(uint id, int timeout);



        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_login", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_login(string host, int port, string uci, string vg, string pass, int unused0 = 0, int unused1 = 256);



        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_logout", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_logout(uint id);



        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_partsize", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_partsize(uint id, int partsize);



        /// <summary>
        /// The StringBuilder is marshaled as a writable character buffer of bufSize characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("msmapi32.dll", EntryPoint = "msm_xecute", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern int msm_xecute(uint id, string cmd, System.Text.StringBuilder buf, int bufSize);
        #endregion
    }
}
