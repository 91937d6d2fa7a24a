/*
 * Stores string settings in an ICfg under a key that falls back to the runtime type name; sub-keys
 * and list values are derived from that key.
 */
using RalvaZo.Models.Interface;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RalvaZo.Models.Data
{
    public class Cfg
    {
        readonly string rKey;
        readonly ICfg rCfg;
        protected virtual string Key => GetType().Name;
        /// <summary>
        /// Key is the fallback given to UseIfNullOrEmpty for the constructor's key, which the
        /// one-argument constructor passes as null.
        /// </summary>
        private string finalKey => rKey.UseIfNullOrEmpty(Key);
        public Cfg(ICfg cfg, string key)
        {
            rCfg = cfg;
            rKey = key;
        }
        public Cfg(ICfg cfg) : this(cfg, null)
        {
        }
        public void Set(string v) => rCfg.Set(finalKey, v);
        public string Get() => rCfg.Get(finalKey);
        /// <summary>
        /// The sub-key defaults to the calling member's name; for example, a property Width in a
        /// subclass WinCfg uses "WinCfg-Width".
        /// </summary>
        public void SetSub(object v, [CallerMemberName] string subKey = "") => rCfg.Set(finalKey + "-" + subKey, v?.ToString());
        public string GetSub([CallerMemberName] string subKey = "") => rCfg.Get(finalKey + "-" + subKey);
        public void Set(IEnumerable<string> enumerable, char splitter) => Set(string.Join(splitter.ToString(), enumerable));
        /// <summary>
        /// Returns null when nothing is stored; an element that contained the splitter comes back
        /// split in two.
        /// </summary>
        public string[] Get(char splitter) => Get()?.Split(splitter);
    }
}
