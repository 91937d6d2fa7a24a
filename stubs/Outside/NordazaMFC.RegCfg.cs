// Stand-in for the native host's NordazaMFC.RegCfg: string values by name under a key of HKEY_CURRENT_USER (Mono keeps its own registry files).
using System;
using Microsoft.Win32;

namespace NordazaMFC
{
    public class RegCfg
    {
        private readonly string rKey;

        public RegCfg(string key)
        {
            rKey = key;
        }

        public string Get(string name, string defaultValue)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(rKey))
                return key?.GetValue(name) as string ?? defaultValue;
        }

        public bool Set(string name, string value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(rKey))
                    key.SetValue(name, value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
