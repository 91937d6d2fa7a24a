/*
 * Wraps the editable ComboBox cbSearchBox, which holds the search text and a most-recent-first
 * list of past searches. That list is loaded from and saved to App.Current.DbUsage. Pressing Enter
 * or picking a history entry hands the text to App.Current.StartMemoHandler. Escape and Tab are
 * passed to callbacks the owner supplies.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;	
using System.Xml.Serialization;
using RalvaZo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;

namespace GarneNo.Views
{
    public partial class SearchBox
    {   private int SeletedHistoryIndex = -1;
        /// <summary>
        /// Sets both how many entries are fetched from the store and the most the list holds after
        /// AddUserHistory.
        /// </summary>
        private const int MaxHistoryCount = 20;
        public nint Hwnd;
        public Action FocusMenutreeHandler;
        public Action EscKeyPressedHandler;
        /// <summary>
        /// True only while the Text setter writes to the ComboBox, so TextChanged handlers can tell
        /// code-driven changes from typing.
        /// </summary>
        public bool TextSetting;

        public ObservableCollection<string> UserHistorys { get; } = new ObservableCollection<string>();

        public void LoadUserHistory()
        {
            var historys = App.Current.DbUsage.FetchUserHistory(MaxHistoryCount);
            // Repeated strings from the store are removed before the list is filled.
            UserHistorys.Reset(historys.Distinct());
        }

        public void SaveUserHistory()
        {
            // The list is emptied after saving, so LoadUserHistory must run again before the
            // history is used.
            App.Current.DbUsage.SaveUserHistory(UserHistorys.ToArray());
            UserHistorys.Clear();
        }

        /// <summary>
        /// With an argument, the argument becomes the box text; without one, the current text is
        /// recorded. If both are empty, nothing changes.
        /// </summary>
        public void AddUserHistory(string s = null)
        {
            if (string.IsNullOrEmpty(s))
            {
                s = Text;
            }
            else
            {
                Text = s;
            }

            if (string.IsNullOrEmpty(s))
            {
                return;
            }

            while (UserHistorys.Remove(s));
            // All earlier copies are removed first, then the list is cut to 19 entries so the
            // insert leaves at most 20. For example, 20 entries plus a new string drops index 19,
            // then inserts at 0; if the string was already present, its removal makes room and
            // nothing is dropped.
            while (UserHistorys.Count >= MaxHistoryCount)
            {
                UserHistorys.RemoveAt(MaxHistoryCount - 1);
            }
            UserHistorys.Insert(0, s);
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives null here, and StartMemo ignores it.
            StartMemo((sender as ComboBox)?.SelectedItem as string);
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only when Alt, Ctrl and Windows are all up; Shift does not block the keys.
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Windows)) == 0)
            {
                if (e.Key == Key.Return)
                {
                    StartMemo(Text);
                }

                if (e.Key == Key.Escape)
                {
                    EscKeyPressedHandler?.Invoke();
                }

                if (e.Key == Key.Tab)
                {
                    FocusMenutreeHandler?.Invoke();
                }
            }
        }

        void StartMemo(string memo)
        {
            if (string.IsNullOrEmpty(memo))
            {
                return;
            }

            // Does nothing when the app or its handler is not set.
            App.Current?.StartMemoHandler?.Invoke(memo);
        }

        public SearchBox()
        {
            // Set before InitializeComponent, so XAML bindings such as the one to UserHistorys
            // resolve against this control.
            DataContext = this;
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                return cbSearchBox.Text;
            }
            set
            {
                TextSetting = true;
                cbSearchBox.Text = value;
                TextSetting = false;
            }
        }

        public TextBox SearchBoxTextBox
        {
            get
            {
                // Looks up the inner text box by its template part name. This works only after the
                // ComboBox template has been applied, and the TextChanged accessors below depend
                // on it.
                return cbSearchBox.Template.FindName("PART_EditableTextBox", cbSearchBox) as TextBox;
            }
        }

        public event TextChangedEventHandler TextChanged
        {
            add
            {
                SearchBoxTextBox.TextChanged += value;
            }
            remove
            {
                SearchBoxTextBox.TextChanged -= value;
            }
        }

        public void Focus()
        {
            // Focus is queued at Render priority rather than set at once, so it happens after work
            // already queued at Normal or DataBind priority.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    this.cbSearchBox.Focus();
                }));
        }

        public void InvalidateColors()
        {
            this.TryUpdateColorRescrFromDb();
        }

        void OnBegSelectHistory(object sender, EventArgs e)
        {
            // Clearing the selection lets a later pick of the same entry count as a change and
            // raise SelectionChanged. The old index is kept so OnEndSelectHistory can restore it.
            SeletedHistoryIndex = cbSearchBox.SelectedIndex;
            cbSearchBox.SelectedIndex = -1;
        }

        void OnEndSelectHistory(object sender, EventArgs e)
        {
            // Restores the saved index only when no new entry was chosen.
            if (cbSearchBox.SelectedIndex < 0)
            {
                cbSearchBox.SelectedIndex = SeletedHistoryIndex;
            }
        }
    }
}
