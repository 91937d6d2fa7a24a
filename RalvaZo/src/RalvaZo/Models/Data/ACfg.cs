/*
 * Binds the Key supplied by a subclass to a shared ICfg store, reading and writing one value under
 * Key, others under keys built as Key-subKey, or a list joined and split on one separator char.
 */
using RalvaZo.Models.Interface;

using System;
using System.Collections.Generic;

namespace RalvaZo.Models.Data
{
    public abstract class ACfg
    {
        private readonly ICfg rCfg;

        public ACfg(ICfg cfg) => rCfg = cfg;

        public void Set(string v) => rCfg.Set(Key, v);
        public string Get() => rCfg.Get(Key);

        protected abstract string Key { get; }

        public void Set(object subKey, string v) => rCfg.Set($"{Key}-{subKey}", v);
        public string Get(object subKey) => rCfg.Get($"{Key}-{subKey}");

        public void Set(IEnumerable<string> enumerable, char splitter) => Set(string.Join(splitter.ToString(), enumerable));
        public string[] Get(char splitter) => Get()?.Split(splitter);
    }
}
