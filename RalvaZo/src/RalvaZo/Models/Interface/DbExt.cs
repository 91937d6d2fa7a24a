/*
 * Extension methods that find a database's DbApi from its DbApiAttribute and run one call on a
 * separate, short-lived connection.
 */
using RalvaZo.Models.Data;
using System.Linq;

namespace RalvaZo.Models.Interface
{
    public static class DbExt
    {
        public static DbApi GetDbApi(this IDb db)
        {
            // First throws if the concrete type has no DbApiAttribute; inherited attributes are
            // not searched.
            return db.GetType().GetCustomAttributes(typeof(DbApiAttribute), false).Cast<DbApiAttribute>().First().Api;
        }

        public static void RegisterInNewSession(this IDb db, IDbConnectInfo connInfo, IDbRegisterInfo info)
        {
            // The parameter is replaced with a fresh instance, so the caller's connection is never
            // touched, and the finally block disconnects even if the call throws.
            db = db.GetDbApi().NewDb(db.SslProtocol);
            db.Connect(connInfo);
            try { db.Register(info); }
            finally { db.Disconnect(); }
        }

        public static int FetchSecurityLevel(this IDb db, IDbConnectInfo connInfo)
        {
            db = db.GetDbApi().NewDb(db.SslProtocol);
            db.Connect(connInfo);
            try { return db.SecurityLevel; }
            finally { db.Disconnect(); }
        }

    }
}
