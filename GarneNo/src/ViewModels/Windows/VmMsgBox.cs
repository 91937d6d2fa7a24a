/*
 * A view model for a message box window. Setting Level chooses a system icon and decides whether
 * the dialog asks a yes/no question, which also switches the caption of the confirm button. A
 * MsgItem, when set, switches the window between its item layout and its plain-text layout through
 * two derived flags.
 */
using GarneNo.Models.Utils;
using System.Windows.Media;
using System.Drawing;
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;

namespace GarneNo.ViewModels.Windows
{
    public class VmMsgBox : RalvaZo.Models.Items.NotifyItem
    {
        string content;
        public string Content { get => content; set => SetProperty(ref content, value); }

        string title;
        public string Title { get => title; set => SetProperty(ref title, value); }

        public ImageSource Icon { get; private set; }
        public MsgLevel Level
        {
            set
            {
                // Only the RY level turns the box into a yes/no question.
                HasNo = (value) == MsgLevel.RY;

                System.Drawing.Icon _icon = null;
                // Each of the four known levels maps to one system icon; any other value leaves
                // _icon null.
                switch (value)
                {
                    case MsgLevel.RE:
                        _icon = SystemIcons.Error; break;
                    case MsgLevel.RY:
                        _icon = SystemIcons.Question; break;
                    case MsgLevel.RW:
                        _icon = SystemIcons.Warning; break;
                    case MsgLevel.RI:
                        _icon = SystemIcons.Information; break;
                }
                if (_icon == null)
                    Icon = null;
                else
                {
                    // Converts the GDI icon into a WPF ImageSource so it can be bound.
                    Icon = new ImageUtil().ImageSourceFromIcon(_icon);
                    NotifyPropertyChanged("Icon");
                }
            }
        }

        public string Yes { get; private set; } = "Ok";
        public string No { get; } = "Nein";

        bool hasNo;
        /// <summary>
        /// Setting HasNo also swaps the confirm caption, "Ja" for a question and "Ok" otherwise,
        /// and notifies Yes, because Yes has a private setter that raises no notification of its
        /// own.
        /// </summary>
        public bool HasNo { get => hasNo; set { SetProperty(ref hasNo, value); Yes = hasNo ? "Ja" : "Ok"; NotifyPropertyChanged("Yes"); } }
        public bool DoesNotHaveNo { get => !HasNo; }

        MsgItem msgItem;
        /// <summary>
        /// The derived flags are notified only when SetProperty reports an actual change.
        /// </summary>
        public MsgItem MsgItem { get => msgItem; set { if (SetProperty(ref msgItem, value)) { NotifyPropertyChanged("IsNormalMsg"); NotifyPropertyChanged("IsMsgItem"); } } }
        public bool IsMsgItem { get => MsgItem != null; }
        public bool IsNormalMsg { get => !IsMsgItem; }
    }
}
