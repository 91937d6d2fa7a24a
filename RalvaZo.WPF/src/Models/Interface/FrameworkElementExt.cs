using System;
using System.Windows;

namespace RalvaZo.WPF.Models.Interface
{
    public static class FrameworkElementExt
    {
        /// <summary>
        /// Runs onLoaded on every Loaded and onUnloaded on every Unloaded of fe.
        /// </summary>
        public static void AddLoadHandlers(this FrameworkElement fe, Action onLoaded, Action onUnloaded)
        {
            fe.Loaded += (s, e) => onLoaded?.Invoke();
            fe.Unloaded += (s, e) => onUnloaded?.Invoke();
        }
    }
}
