/*
 * Wraps six string pieces that describe desktop appearance and exposes each as a typed property
 * with a fallback default, plus a Target kept outside the pieces. Copying from another item takes
 * its pieces through the base constructor or Update, and copies Target only when the source is
 * itself a DesktopInfo.
 */
using RalvaZo.Models.Items;

namespace RalvaZo.Models.Data
{
    public class DesktopInfo : NordazaItem
    {
        /// <summary>
        /// The order matches DI and the piece indexes read by the properties below.
        /// </summary>
        public static readonly string[] DesktopInfoNames = { "BGCOLOR", "TEXTCOLOR", "TEXTSIZE", "TEXTFONT", "IMAGE", "IMAGETYPE" };
        /// <summary>
        /// Piece indexes, named as in DesktopInfoNames.
        /// </summary>
        public enum DI { BGCOLOR, TEXTCOLOR, TEXTSIZE, TEXTFONT, IMAGE, IMAGETYPE }
        public enum DesktopStyleTarget
        {
            None,
            AllClient,
            CurrentClient,
            CurrentUci,
            CurrentClientInCurrentUci,
            /// <summary>
            /// Lower-case and alternate names are aliases that share values, so parsing none or
            /// Desktop yields None.
            /// </summary>
            none = None,
            Desktop = None
        }

        private DesktopStyleTarget target;

        public DesktopStyleTarget Target { get => target; set => SetProperty(ref target, value, nameof(Target)); }
        public enum DisplayStyle // 0-Tile, 1-Center, 2-Stretch, 3-Custom
        {
            Tile, 
            Center, 
            Stretch, 
            Custom,
            tile = Tile,
            center = Center,
            automatic = Stretch,
            rightbottom = Custom
        }
        public virtual bool ShouldSaveUserClient => false;
        public virtual int BgColor => DataAsIntAt(0, 0);
        public virtual int TextColor => DataAsIntAt(1, 0xffffff);
        public virtual int TextSize => DataAsIntAt(2, 9);
        public virtual string TextFont => this[3].UseIfNullOrEmpty("Tahoma");
        public virtual string Image => this[4];
        /// <summary>
        /// Falls back to Custom, whose value is 3.
        /// </summary>
        public virtual int ImageType => DataAsIntAt(5, (int)DisplayStyle.Custom);
        public DesktopInfo(string[] sa) : base(sa, 6)
        {
        }

        public DesktopInfo() : this((string[])null) { }
        public DesktopInfo(NordazaItem bi) : this(bi?.Pieces)
        {
            UpdateTarget(bi);
        }
        private void UpdateTarget(NordazaItem bi)
        {
            if (bi is DesktopInfo di)
            {
                Target = di.Target;
                NotifyPropertyChanged(nameof(Target));
            }
        }

        /// <summary>
        /// This hides rather than overrides the base Update, so a call through a NordazaItem
        /// reference skips the Target copy.
        /// </summary>
        public new virtual void Update(NordazaItem bi)
        {
            base.Update(bi);
            UpdateTarget(bi);
        }
    }
}
