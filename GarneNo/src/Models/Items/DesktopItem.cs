/*
 * Desktop icon model built on a base item parsed from a record. It adds bindable z-order, id,
 * hover and selection state, and derives fixed icon and label sizes from a font size shared by all
 * items. It can also make an unselected copy that remembers the id and position it came from.
 * Hover and selection are kept in a State object that belongs to each instance.
 */
using RalvaZo.Models.Items;
using System.Windows;
using GarneNo.Models.Data;
using RalvaZo.Models.Data;

namespace GarneNo.Models.Items
{
    /// <summary>
    /// 3,Thumb,101,ImageNumber,147,XCood,623,YCood,508
    /// </summary>
    public class DesktopItem : DesktopBaseItem
    {
        /// <summary>
        /// Shared by every item; while it is null, FmtFontSize falls back to 12 by 14.
        /// </summary>
        public static DesktopStyleInfo DsktpInfo { get; set; } = null;

        public int ZIndex { get => zIndex; set { zIndex = value; NotifyPropertyChanged(nameof(ZIndex)); } }
        private int zIndex;

        /// <summary>
        /// >= 0
        /// </summary>
        public int Id { get => id; set { id = value; NotifyPropertyChanged(nameof(Id)); } }
        private int id;

        /// <summary>
        /// Hovering lifts the item to ZIndex 1 so it draws above its neighbours; leaving drops it
        /// back to 0.
        /// </summary>
        public bool IsMouseOver { get => State.IsMouseOver; set { State.IsMouseOver = value; ZIndex = value ? 1 : 0; NotifyPropertyChanged(nameof(State)); } }

        public int CopyId { get => State.CopyId; private set { State.CopyId = value; NotifyPropertyChanged(nameof(State)); } }
        public bool IsACopy => State.IsACopy;

        public DesktopItemState State { get; private set; } = new DesktopItemState();
        public static int ImageWidth => 40;
        public static int ImageHeight => 40;
        /// <summary>
        /// With the default 12x14 font: 14 + 1.4 + 10 = 25.4, truncated to 25, so Height is 65,
        /// Width is 140 and NameMaxLength is 140 / 12 = 11.
        /// </summary>
        public static int NameBoxHeight => (int)(FmtFontSize.Height + FmtFontSize.Height / 10 + 10);
        public static int Width => ImageWidth + 100;
        public static int Height => ImageHeight + NameBoxHeight;
        public static Size FmtFontSize => null == DsktpInfo ? new Size(12, 14) : DsktpInfo.FmtFontSize;
        public static int NameMaxLength => (int)(Width / FmtFontSize.Width);

        public double OrgX { get; private set; }
        public double OrgY { get; private set; }

        public bool IsSelected
        {
            get => State.IsSelected;
            set
            {
                if (State.IsSelected != value)
                {
                    State.IsSelected = value;
                    NotifyPropertyChanged(nameof(IsSelected));
                    NotifyPropertyChanged(nameof(State));
                }
            }
        }

        public IntIndex Ii => IimageNumber;

        public DesktopItem(string[] sa, string absIndex) : base(sa, absIndex)
        {
        }
        public DesktopItem(MemoItem mi) : this(mi.Pieces, mi.ParentAbsIndex)
        {
        }
        public DesktopItem(DesktopBaseItem di) : base(di)
        {
        }

        /// <summary>
        /// Inside the initializer the right-hand Id is this item's, so CopyId records the source id
        /// while the copy's own Id becomes int.MaxValue; OrgX and OrgY keep the starting position.
        /// </summary>
        public DesktopItem Copy()
        {
            DesktopItem desktopItem = new DesktopItem(this)
            {
                CopyId = Id,
                Id = int.MaxValue
            };
            desktopItem.X = desktopItem.OrgX = X;
            desktopItem.Y = desktopItem.OrgY = Y;
            desktopItem.IsSelected = false;
            return desktopItem;
        }

        /// <summary>
        /// The caller's updateXY is not passed on, so base.Update always receives false; Ii is then
        /// raised so the image binding refreshes.
        /// </summary>
        public override void Update(DesktopBaseItem dbi, bool updateXY = false)
        {
            base.Update(dbi, false);
            NotifyPropertyChanged(nameof(Ii));
        }
    }
}
