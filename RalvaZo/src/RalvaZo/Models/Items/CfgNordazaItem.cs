/*
 * Mirrors a config store into a delimited item: Load reads pieces from the store and Save writes
 * the item's pieces back, each letting a handler cancel the step.
 */
using System;
using RalvaZo.Models.Data;
using RalvaZo.Models.Platform;

namespace RalvaZo.Models.Items
{
    public class CfgNordazaItem : NordazaItem
    {
        public readonly Cfg rCfg;

        public event Func<string[], bool> Loading;
        public event Action Loaded;
        public event Func<string[], bool> Saving;
        public event Action Saved;

        /// <summary>
        /// Loads immediately; no handler can be attached yet, so this first load is never
        /// cancelled.
        /// </summary>
        public CfgNordazaItem(Cfg cfg, int cfgItemCount)
            : base(string.Empty, cfgItemCount, '§')
        {
            rCfg = cfg;
            Load();
        }

        public void Save()
        {
            var pieces = Pieces;
            // A null event yields null here, so the save proceeds; only a handler returning false
            // stops it.
            if (!Saving?.Invoke(pieces) ?? false)
                return;
            rCfg.Set(pieces, '\u007F');
            Saved?.Invoke();
        }

        public void Load()
        {
            var pieces = rCfg.Get('\u007F');
            if (!Loading?.Invoke(pieces) ?? false)
                return;
            Update(pieces);
            Loaded?.Invoke();
        }

        public void Clear()
        {
            ClearAllData();
            // Persists the emptied state to the store.
            Save();
        }

        public bool MsgBoxTrySave()
        {
            return Ex.Try(Save, AApp.Current.MsgBox);
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            Loading = null;
            Loaded = null;
            Saving = null;
            Saved = null;

            base.OnDisposing(isDisposingManagedResources);
        }
    }
}
