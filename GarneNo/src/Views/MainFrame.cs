/*
 * Ties a native window handle to the message checker's tables. It keeps a count of pending
 * non-dialog messages and refreshes the desktop on every table change. When new messages arrive or
 * the size type changes, it shows dialog-type messages, but not while the size type is 1. Message
 * work is marshalled onto the desktop's dispatcher. Disposal releases the keyboard hook and
 * removes the collection subscriptions added in the constructor.
 */
using System;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using GarneNo.Models.Platform;
using GarneNo.Views.Windows;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;

namespace GarneNo.Views
{
    public class MainFrame : ADisposable
    {
        public nint Hwnd => hwnd;
        public KeyboardHook KeyboardHook { get; }


        private nint hwnd = IntPtr.Zero;
        public SearchBox SearchBox { get; } = new SearchBox();

        private bool NeedShowMessages;
        private Action<int> MessagesCountHandler;
        public EventValue<int> MessagesCount;

        public Menutree Menutree { get; } = new Menutree();
        public Desktop Desktop { get; } = new Desktop();

        public SharedEventValue<int> SizeType { get; } = new SharedEventValue<int>(-2);

        public SharedEventValue<bool> IsActive { get; } = new SharedEventValue<bool>(false);

        public MainFrame(nint hwnd)
        {
            this.hwnd = hwnd;

            // If creating the hook throws, the exception is swallowed and KeyboardHook stays null,
            // which OnDisposing tolerates through its null-conditional call.
            try
            {
                KeyboardHook = new KeyboardHook();
            }
            catch (Exception)
            {
            }


            // MessagesCountHandler is passed by ref, and OnMessagesChanged later invokes it with
            // the summed count.
            MessagesCount = new EventValue<int>(0, ref MessagesCountHandler);

            App.Current.Data.MsgChecker.MessageTables.ToList().ForEach(x => x.Messages.CollectionChanged += OnMessagesChanged);
            App.Current.Data.MsgChecker.NewMessageHandler += newMsgs =>
            {
                Desktop.Dispatcher.Invoke(() =>
                {
                    // The flag is set before ShowMessages, so pending dialogs are shown now, or on
                    // the next size-type change if the size type is currently 1.
                    NeedShowMessages = true;
                    SystemSounds.Beep.Play();
                    ShowMessages();
                });
            };
            SizeType.Changed += () =>
            {
                Desktop.Dispatcher.Invoke(() =>
                {
                    ShowMessages();
                });
            };
            IsActive.Changed += () =>
            {
                if (IsActive.Value && Desktop.IsMsgPopupOpen) Desktop.PopupMessage();
            };
            MessagesCount.Changed += () =>
            {
                if (MessagesCount.Value < 1) Desktop.PopupMessage(false);
            };

            // After 3 seconds, IsFirstUpdateMsg is cleared from a thread-pool thread rather than
            // through the dispatcher.
            Task.Run(() =>
            {
                Thread.Sleep(3000);
                Desktop.IsFirstUpdateMsg = false;
            });
        }

        private void ShowMessages()
        {
            // Size type 1 defers display, and NeedShowMessages stays set so the next SizeType
            // change tries again.
            if (SizeType.Value == 1) return;
            if (NeedShowMessages)
            {
                NeedShowMessages = false;
                foreach (var msgs in App.Current.Data.MsgChecker.MessageTables)
                    if (msgs.Type == MsgType.Dialog || msgs.Type == MsgType.dialog) //11
                        msgs.Messages.ToList().ForEach(y => { if (y.HasDialog) App.Current?.StartMemoHandler?.Invoke(y.Dialog); else new MsgBox().Show(y); App.Current.DbUsage.K(y.Table); });
            }
        }


        private void OnMessagesChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Desktop.Dispatcher.Invoke(() =>
            {
                // Sums message counts across every table except those typed Dialog, so tables
                // typed lowercase dialog are still counted.
                MessagesCountHandler?.Invoke(App.Current.Data.MsgChecker.MessageTables.Where(x => x.Type != MsgType.Dialog).Select(x => x.Messages.Count).Sum());
                Desktop.UpdateMessages();
            });
        }

        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            KeyboardHook?.Dispose();

            App.Current.Data.MsgChecker.MessageTables.ToList().ForEach(x => x.Messages.CollectionChanged -= OnMessagesChanged);

            Worm.DisposeWorm();
        }



    }

}
