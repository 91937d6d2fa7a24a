/*
 * Extension methods turn a DbApi value into a new IDb. Msm and Nordaza construct their own
 * database classes with the SSL setting assigned, Custom passes the setting to the static
 * CustomDbCreater, and any other value throws the DbApiInvalid exception.
 */
using RalvaZo.Models.Database;
using RalvaZo.Models.Interface;
using RalvaZo.Models.Platform.Win32;
using System;
using System.Security.Authentication;

namespace RalvaZo.Models.Data
{
    public static class DbApiExt
    {
        /// <summary>
        /// Must be assigned before NewDb is called with DbApi.Custom; invoking it while null throws
        /// a NullReferenceException.
        /// </summary>
        public static Func<SslProtocols?, IDb> CustomDbCreater;

        public static IDb NewDb(this DbApi api, SslProtocols? sslProtocol = null)
        {
            switch (api)
            {
                case DbApi.Msm: return new CacheDb() { SslProtocol = sslProtocol };
                case DbApi.Nordaza: return new NordazaDb() { SslProtocol = sslProtocol };
                case DbApi.Custom:
                    return CustomDbCreater(sslProtocol);
                default: throw MsgCode.DbApiInvalid.TryGetException(api.ToString());
            }
        }

        public static bool IsMsm(this DbApi api)
        {
            return api == DbApi.Msm;
        }

        public static bool IsNordaza(this DbApi api)
        {
            return DbApi.Nordaza == api;
        }
    }

    /// <summary>
    /// Tags a class with one DbApi; it can appear once per class and is not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class DbApiAttribute : Attribute
    {
        public DbApi Api { get; }
        public DbApiAttribute(DbApi api)
        {
            Api = api;
        }
    }
}
