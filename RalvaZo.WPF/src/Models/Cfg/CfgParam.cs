/*
 * Keeps configuration strings encrypted in the current user's registry. CfgParam hands a RegCfg to
 * the base Cfg and uses its own class name as the key. RegCfg builds one subkey per application
 * from the app name. Get reads a value and decrypts it, while Set encrypts a value and writes it.
 * Both run inside Ex.Try and use the same constant password.
 */
using System;
using RalvaZo.Models;
using RalvaZo.Models.Interface;
using System.Text.RegularExpressions;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Data;
using RalvaZo.Models.Cryptor;
using Microsoft.Win32;

namespace RalvaZo.WPF.Models.Cfg
{
    public class CfgParam : RalvaZo.Models.Data.Cfg
    {
        protected override string Key => nameof(CfgParam);

        public CfgParam()
            : base(new RegCfg())
        {
        }
    }

    public class RegCfg : ICfg
    {
        /// <summary>
        /// [HKEY_CURRENT_USER]'\Software\NORDAZA-Software GmbH\NORDAZA'
        /// </summary>
        public static readonly string cNordazaRegKey = $@"Software\{cCompanyName}\NORDAZA";
        public const string cCompanyName = "NORDAZA-Software GmbH";

        private readonly string rRegKey;

        private const string cNordazaCfgEncryptionPassword = "<cfg-encryption-password>";

        public RegCfg()
        {
            // The regex strips a leading prefix from the app name, ignoring case; if nothing is
            // left, XXX becomes the subkey name.
            rRegKey = $"{cNordazaRegKey}\\{Regex.Replace(AApp.AppName, "^Nordaza", string.Empty, RegexOptions.IgnoreCase).UseIfNullOrEmpty("XXX")}";
        }

        public string Get(string key)
            => Ex.Try(() =>
            {
                var regKey = Registry.CurrentUser.OpenSubKey(rRegKey, true);
                if (regKey == null)
                {
                    // A missing subkey yields an empty string without calling the decryptor.
                    return string.Empty;
                }

                var cfgVal = regKey.GetValue(key) as string;
                return NordazaCryptor.Decrypt(cfgVal, cNordazaCfgEncryptionPassword);
            });

        public void Set(string key, string value)
            => Ex.Try(() =>
            {
                var regKey = Registry.CurrentUser.OpenSubKey(rRegKey, true);
                if (regKey == null)
                {
                    // Set creates the whole subkey path on first use, so Get's empty-string case
                    // covers only values never stored.
                    regKey = Registry.CurrentUser.CreateSubKey(rRegKey, true);
                }
                regKey.SetValue(key, NordazaCryptor.Encrypt(value, cNordazaCfgEncryptionPassword));
                regKey.Close();
            });
    }
}
