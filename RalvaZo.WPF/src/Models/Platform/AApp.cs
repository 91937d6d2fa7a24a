using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using RalvaZo.Models;

namespace RalvaZo.WPF.Models.Platform
{
    /// <summary>
    /// WPF application base: runs main-thread work on the Dispatcher of the constructing thread
    /// and holds the application resources (strings, styles) that windows merge into their own.
    /// </summary>
    public abstract class AApp : RalvaZo.Models.Platform.AApp
    {
        /// <summary>
        /// Null while no application or a non-WPF one is current.
        /// </summary>
        public static new AApp Current => RalvaZo.Models.Platform.AApp.Current as AApp;

        private readonly Thread rMainThread = Thread.CurrentThread;

        /// <summary>
        /// The dispatcher of the constructing thread; null until WPF runs there. Nothing here creates
        /// WPF objects before they are used, so the app also loads where WPF is absent.
        /// </summary>
        public Dispatcher Dispatcher => Dispatcher.FromThread(rMainThread);

        private object appResources;
        public ResourceDictionary AppResources => (ResourceDictionary)(appResources ?? (appResources = new ResourceDictionary()));

        protected override void InternalInvokeOnMainThread(Action action)
        {
            Dispatcher?.BeginInvoke(action);
        }

        /// <summary>
        /// Fills AppResources before they are merged; no WPF type in its signature, so an override
        /// still loads where WPF is absent.
        /// </summary>
        protected virtual void LoadAppResources() { }

        /// <summary>
        /// Adds the application resources to rd once, so lookups in rd find the application strings.
        /// </summary>
        public bool TryMergeAppResoures(ResourceDictionary rd)
            => Ex.Try(() =>
            {
                LoadAppResources();
                if (!rd.MergedDictionaries.Contains(AppResources))
                    rd.MergedDictionaries.Add(AppResources);
            });

        public bool TryRemoveAppResoures(ResourceDictionary rd)
            => Ex.Try(() => rd.MergedDictionaries.Remove(AppResources));

        /// <summary>
        /// Null when the key is missing or its resource is no string.
        /// </summary>
        public string GetString(string key)
            => Ex.Try(() => (AppResources[key] ?? Application.Current?.TryFindResource(key)) as string);

        /// <summary>
        /// The chosen file name, or null when cancelled.
        /// </summary>
        public string ShowDialogFileSave(string filter, string fileName, string title)
        {
            var dlg = new SaveFileDialog { Filter = filter, FileName = fileName ?? string.Empty, Title = title ?? string.Empty };
            return ShowDialog(dlg) ? dlg.FileName : null;
        }

        /// <summary>
        /// The chosen files, or null when cancelled. An empty dir keeps the dialog's own start folder.
        /// </summary>
        public string[] ShowDialogFileOpen(bool multi, string filter, string file = null, string title = null, string dir = null)
        {
            var dlg = new OpenFileDialog { Multiselect = multi, Filter = filter, FileName = file ?? string.Empty, Title = title ?? string.Empty };
            if (!string.IsNullOrEmpty(dir))
                dlg.InitialDirectory = dir;
            return ShowDialog(dlg) ? dlg.FileNames : null;
        }

        private bool ShowDialog(CommonDialog dlg)
            => true == (Context is Window owner ? dlg.ShowDialog(owner) : dlg.ShowDialog());
    }
}
