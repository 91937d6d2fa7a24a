/*
 * Exposes the dispatcher of the current AApp, or null when there is no application instance.
 */
using System;
using RalvaZo.Models.Items;
using RalvaZo.WPF.Models.Platform;
using System.Windows.Threading;

namespace RalvaZo.WPF.ViewModels
{
    [Obsolete("deprecated, use AApp.TryInvokeOnMainThread instead")]
    public class VmNotifyItem : MsgNotifyItem
    {
        public Dispatcher UiDispatcher => AApp.Current?.Dispatcher;
    }
}
