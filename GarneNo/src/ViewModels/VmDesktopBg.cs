/*
 * Keeps the desktop background's style and the image-brush values that a view binds to. SetStyle
 * stores the requested DesktopStyleInfo and preview flag under a lock on DsktpInfo, then starts
 * UpdateStyleTask. When the task fires, UpdateStyle takes and clears that pending pair and hands
 * it to SetStyle1. SetStyle1 merges it into DsktpInfo, loads the image through GetBitmapImage and
 * lets UpdateImageDisplayStyle work out viewport, tiling and alignment through CalcViewPort.
 * Property-change notifications go out through TryInvokeOnMainThread after each pass, and
 * DsktpInfo serves as both the live style and the lock object for the pending fields.
 */
using RalvaZo.Models.Data;
using GarneNo.Models.Data;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static RalvaZo.Models.Data.DesktopInfo;

namespace GarneNo.ViewModels
{
    public class VmDesktopBg : RalvaZo.Models.Items.NotifyItem
    {
        /// <summary>
        /// Display entry meaning no background image; GetBitmapImage turns it into null, so the
        /// image is hidden.
        /// </summary>
        public const string NordazaBackgroundEmpty = "(Kein)";
        /// <summary>
        /// Display entry that GetBitmapImage maps to the built-in ImageDesktopMain, in the same way
        /// as that image's pack URI.
        /// </summary>
        public const string NordazaBackgroundMain = "NORDAZA experience";

        /// <summary>
        /// One ninth: CalcViewPort sizes the image so that it covers this share of the parent's
        /// area.
        /// </summary>
        public const double AreaScale = 0.1111111111111111;

        // def parent FrameworkElement! not control! because of anchor! = GarneNo.Views.DesktopBg
        private readonly GarneNo.Views.DesktopBg View;

        /// <summary>
        /// Runs UpdateStyle 500 after each Run; it is created in the constructor and disposed in
        /// OnDisposing.
        /// </summary>
        private readonly RalvaZo.Models.Data.DelayTask UpdateStyleTask;
        /// <summary>
        /// Pending style handed from SetStyle to UpdateStyle; null means nothing is waiting, and
        /// both pending fields are only touched while DsktpInfo is locked.
        /// </summary>
        private GarneNo.Models.Data.DesktopStyleInfo toUpdateDesktopStyleInfo = null;
        private bool toUpdateIsPreview = false;
        private string lastImageUriString;

        /// <summary>
        /// Shared built-in background, created and frozen once; GetBitmapImage returns it instead
        /// of loading a new copy.
        /// </summary>
        public BitmapImage ImageDesktopMain { get; }
        public GarneNo.Models.Data.DesktopStyleInfo DsktpInfo { get; private set; }

        public BitmapImage ImageBrushImageSource { get; private set; }
        /// <summary>
        /// Relative viewport given as fractions of the brush area; the default covers the whole
        /// area.
        /// </summary>
        public Rect ImageBrushViewport { get; private set; } = new Rect(0, 0, 1, 1);
        public TileMode ImageBrushTileMode { get; private set; }
        public AlignmentX ImageBrushAlignmentX { get; private set; } = AlignmentX.Right;
        public AlignmentY ImageBrushAlignmentY { get; private set; } = AlignmentY.Bottom;
        /// <summary>
        /// Stays collapsed until SetStyle1 has an image to show.
        /// </summary>
        public Visibility ImageVisibility { get; private set; } = Visibility.Collapsed;

        public VmDesktopBg(GarneNo.Views.DesktopBg v)
        {
            View = v;
            DsktpInfo = new GarneNo.Models.Data.DesktopStyleInfo();
            ImageDesktopMain = new BitmapImage(new Uri("pack://application:,,,/GarneNo;component/Resources/Images/bg_desktop_blue.png"));
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            ImageDesktopMain.Freeze();
            ImageBrushImageSource = ImageDesktopMain;
            UpdateStyleTask = new RalvaZo.Models.Data.DelayTask(UpdateStyle, 500);
            // Queues a first pass with the fresh default DsktpInfo, because nothing is pending
            // yet.
            RefreshStyle();
        }

        /// <param name="p">            parent.ActualWidth, parent.ActualHeight</param>
        /// <param name="c">            BitmapImage.PixelWidth, BitmapImage.PixelHeight</param>
        /// <param name="s">            DisplayStyle</param>
        public Rect CalcViewPort(Size p, Size c, DesktopInfo.DisplayStyle s, bool isPreview = false)
        {
            // nothing to check
            if (p.Width == 0 || p.Height == 0 || c.Width == 0 || c.Height == 0 || p.Width == double.NaN || p.Height == double.NaN || c.Width == double.NaN || c.Height == double.NaN)
            {
                // A zero dimension leaves no area or aspect ratio to work with, so no viewport is
                // produced.
                return System.Windows.Rect.Empty;
            }
            #region Calculating X,Y

            // S(Area) = Area of the image
            double S = p.Width * p.Height * AreaScale;
            // Y below is the image height, in parent units, that keeps the image's aspect ratio
            // while making its area equal S, since width = ratio × Y and width × Y = S. Example: a
            // 900×600 parent gives S = 60000; a 400×200 image has ratio 2, so Y = sqrt(30000) ≈
            // 173.2 and width ≈ 346.4, giving vportX ≈ 0.385 and vportY ≈ 0.289.
            double I_aspectRatio = c.Width / c.Height; // Width : Height

            // 2. z = s / aspectRatio 
            // 4. z * aspectRatio = s
            double Y = Math.Sqrt(S / (I_aspectRatio * 1)); // Height : Height
            double vportX = (I_aspectRatio * Y) / (p.Width); // Width / Width
            double vportY = (Y) / p.Height; // Height / Height

            // iX and iY are the offsets that put the viewport flush with the right and bottom
            // edges, and iX2 and iY2 are half of them, which centers it; with the example above,
            // center gives (0.308, 0.356) and rightbottom gives (0.615, 0.711).
            double iX = 1 - vportX;
            double iY = 1 - vportY;
            double iX2 = (1 - vportX) / 2d;
            double iY2 = (1 - vportY) / 2d;

            #endregion Calculating X,Y

            #region Calulate Y,X viewport
            switch (s)
            {
                case DisplayStyle.center:
                {
                        return new System.Windows.Rect(iX2, iY2, vportX, vportY);
                    }
                // Tile anchors one viewport-sized cell at the top-left; UpdateImageDisplayStyle
                // sets TileMode.Tile so that this cell repeats across the area.
                case DisplayStyle.tile:
                {
                        return new System.Windows.Rect(0, 0, vportX, vportY);
                    }
                // Automatic ignores the computed size and stretches the image over the whole area.
                case DisplayStyle.automatic:
                {
                        return new System.Windows.Rect(0, 0, 1, 1);
                    }
                case DisplayStyle.rightbottom:
                {
                        return new System.Windows.Rect(iX, iY, vportX, vportY);
                    }
                // Any other style gives an empty rectangle.
                default:
                {
                        return System.Windows.Rect.Empty;
                    }
            }
            #endregion Calulate Y,X viewport        
        }

        /// <summary>
        /// Re-queues the pending style if one is waiting, otherwise the current DsktpInfo, always
        /// as non-preview; Monitor locks are re-entrant on one thread, so SetStyle can take the
        /// same lock inside.
        /// </summary>
        public void RefreshStyle()
        {
            lock (DsktpInfo)
            {
                SetStyle(toUpdateDesktopStyleInfo ?? DsktpInfo, isPreview: false);
            }
        }

        /// <summary>
        /// A second call before UpdateStyle runs replaces the pending pair, so only the latest
        /// request reaches SetStyle1.
        /// </summary>
        public void SetStyle(DesktopStyleInfo di, bool isPreview = false)
        {
            lock (DsktpInfo)
            {
                toUpdateDesktopStyleInfo = di;
                toUpdateIsPreview = isPreview;
            }
            UpdateStyleTask.Run();
        }

        /// <summary>
        /// Reads and clears the pending pair under the lock and calls SetStyle1 after releasing it;
        /// a run with nothing pending passes null, and SetStyle1 ignores null.
        /// </summary>
        private void UpdateStyle()
        {
            RalvaZo.Models.Ex.Try(() =>
            {
                DesktopStyleInfo ui = null;
                bool uip = false;
                lock (DsktpInfo)
                {
                    ui = toUpdateDesktopStyleInfo;
                    uip = toUpdateIsPreview;
                    toUpdateDesktopStyleInfo = null;
                    toUpdateIsPreview = false;
                }
                SetStyle1(ui, uip);
            });
        }
        private void SetStyle1(DesktopStyleInfo di, bool isPreview)
        {
            if (di == null)
            {
                return;
            }
            lock (DsktpInfo)
            {
                DesktopStyleInfo info = DsktpInfo;
                try
                {
                    // Merges the requested values into the shared DsktpInfo; when the request came
                    // from RefreshStyle with nothing pending, di is DsktpInfo itself.
                    info.Update(di);

                    if (!Equals(lastImageUriString, info.Image))
                    {
                        ImageBrushImageSource = GetBitmapImage(info.Image);
                    }
                }
                finally
                {
                    // The finally block runs even if Update or the image load throws. Display
                    // style, visibility, corner color and notifications therefore still follow
                    // whatever ImageBrushImageSource now holds, which is the previous image after
                    // a failed load.
                    UpdateImageDisplayStyle(info.ImageDisplayStyle, isPreview);

                    if (ImageBrushImageSource == null)
                    {
                        ImageVisibility = System.Windows.Visibility.Collapsed;
                        info.BgImageLeftTopColor = null;
                    }
                    else
                    {
                        ImageVisibility = System.Windows.Visibility.Visible;
                        // The color of pixel (0,0) is stored on the style info; it is null
                        // whenever no image is shown.
                        info.BgImageLeftTopColor = new GarneNo.Models.Utils.ImageUtil().GetPixelColor(ImageBrushImageSource, 0, 0);
                    }

                    RalvaZo.Models.Platform.AApp.TryInvokeOnMainThread(() =>
                    {
                        NotifyPropertyChanged(nameof(ImageBrushImageSource));
                        NotifyPropertyChanged(nameof(ImageVisibility));
                    });
                }
            }
        }


        /// <summary>
        /// Viewport, tiling and alignment stay unchanged when there is no image or when the view's
        /// parent is not a FrameworkElement, but the finally block still raises their change
        /// notifications.
        /// </summary>
        private void UpdateImageDisplayStyle(DesktopInfo.DisplayStyle ds, bool isPreview)
        {
            try
            {
                var iSource = ImageBrushImageSource;
                if (iSource == null) return;
                var parent = View.Parent as FrameworkElement;
                if (parent == null) return;

                // The parent's ActualWidth and ActualHeight give the reference area, and the
                // image's Width and Height give its aspect ratio; a parent not yet laid out has
                // zero size and yields Rect.Empty.
                ImageBrushViewport = CalcViewPort(p: new Size(parent.ActualWidth, parent.ActualHeight), c: new Size(iSource.Width, iSource.Height), s: ds, isPreview: isPreview);
                switch (ds)
                {
                    case DesktopInfo.DisplayStyle.automatic:
                    {
                            ImageBrushTileMode = System.Windows.Media.TileMode.None;
                            ImageBrushAlignmentX = System.Windows.Media.AlignmentX.Center;
                            ImageBrushAlignmentY = System.Windows.Media.AlignmentY.Center;
                            break;
                        }
                    case DesktopInfo.DisplayStyle.tile:
                    {
                            ImageBrushTileMode = System.Windows.Media.TileMode.Tile;
                            ImageBrushAlignmentX = System.Windows.Media.AlignmentX.Center;
                            ImageBrushAlignmentY = System.Windows.Media.AlignmentY.Center;
                            break;
                        }
                    case DesktopInfo.DisplayStyle.center:
                    {
                            ImageBrushTileMode = System.Windows.Media.TileMode.None;
                            ImageBrushAlignmentX = System.Windows.Media.AlignmentX.Center;
                            ImageBrushAlignmentY = System.Windows.Media.AlignmentY.Center;
                            break;
                        }
                    case DesktopInfo.DisplayStyle.rightbottom:
                    {
                            ImageBrushTileMode = System.Windows.Media.TileMode.None;
                            ImageBrushAlignmentX = System.Windows.Media.AlignmentX.Right;
                            ImageBrushAlignmentY = System.Windows.Media.AlignmentY.Bottom;
                            break;
                        }
                    // Any other style keeps the previous tile mode and alignment.
                    default: break;
                }
            }
            finally
            {
                RalvaZo.Models.Platform.AApp.TryInvokeOnMainThread(() =>
                {
                    NotifyPropertyChanged(nameof(ImageBrushViewport));
                    NotifyPropertyChanged(nameof(ImageBrushTileMode));
                    NotifyPropertyChanged(nameof(ImageBrushAlignmentX));
                    NotifyPropertyChanged(nameof(ImageBrushAlignmentY));
                });
            }
        }

        /// <summary>
        /// Null, empty and "(Kein)" give null, while the built-in pack URI and the main entry name
        /// give the shared ImageDesktopMain. Anything else is loaded from a new absolute Uri and
        /// frozen; a string that is not a valid absolute URI makes the Uri constructor throw.
        /// </summary>
        public BitmapImage GetBitmapImage(string uriString)
        {
            if (string.IsNullOrEmpty(uriString) || Equals(NordazaBackgroundEmpty, uriString))
            {
                return null;
            }

            if (Equals("pack://application:,,,/GarneNo;component/Resources/Images/bg_desktop_blue.png", uriString) || Equals(NordazaBackgroundMain, uriString))
            {
                return ImageDesktopMain;
            }

            BitmapImage b = new BitmapImage(new Uri(uriString));
            b.Freeze();
            return b;
        }
        protected override void OnDisposing(bool isDisposingManagedResources)
        {
            base.OnDisposing(isDisposingManagedResources);
            // The delay task is disposed after the base class has run its own disposal.
            UpdateStyleTask.Dispose();
        }

    }
}
