/*
 * Loads the icon set named by the database, or a default file in the executable's directory, and
 * serves its images as WPF sources, small Image controls or scaled GDI bitmaps. The parsed sources
 * and the path are cached lazily in static fields, and scaled bitmap lists are cached per size in
 * Bmpss. Load failures give empty results instead of exceptions. ClearCache drops all of this, so
 * the next request reads the set again.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using RalvaZo.Models.Manager;
using RalvaZo.Models.Platform;
using RalvaZo.Models.Utils;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

namespace GarneNo.Models.Data {
  /// <summary> 図形データの管理クラス </summary>
  public class ImageData {
    // Fields

    private static List<ImageSrc> imgSrcs = null;
    private static readonly DataCache<int, List<Bitmap>> Bmpss;
    private static string nordazaImageSetPath = null;

    public static readonly ImageManager rImgs = new ImageManager();

    // Properties

    private static List<ImageSrc> ImgSrcs => imgSrcs ?? (imgSrcs = Ex.Try(() => new ImageSrcParser(NordazaImageSetPath).GetAll(), () => new List<ImageSrc>()));

    public static string NordazaImageSetPath => nordazaImageSetPath ?? (nordazaImageSetPath = Ex.Try(() => nordazaImageSetPath = FindNordazaImageSetPath(), string.Empty));

    // Constructors

    static ImageData() { Bmpss = new DataCache<int, List<Bitmap>>(TryGetBmps); }

    // Functions

    public static string FindNordazaImageSetPath() {
      // The database is asked for a path only in an authenticated session. Otherwise, or if the
      // answer is blank, BISBlue.iset is looked up in the executable's directory.
      string filePath = App.Current.DbUsage.IsAuthenticated.Value ? App.Current.DbUsage.FetchImageSetPath() : string.Empty;
      if (string.IsNullOrWhiteSpace(filePath)) filePath = "BISBlue.iset";
      return FileUtil.FindFileInExeDir(filePath);
    }

    public static int GetIconCount() => Ex.Try(() => new ImageSrcParser(NordazaImageSetPath).GetCount(), 0);

    /// <summary>
    /// An index of -2 means no icon and returns null. An index past the end falls back to icon 0.
    /// The result is also null when the set is empty or the entry is not a BitmapFrame.
    /// </summary>
    public static BitmapSource GetIcon(IntIndex ii) {
      if (-2 == ii) return null;
      var imgSrc = ImgSrcs.ElementAtOrDefault(ii) ?? ImgSrcs.ElementAtOrDefault(0);
      return imgSrc?.ImgSrc as BitmapFrame;
    }

    /// <summary>
    /// Builds the cache entry for size wh: every icon scaled to wh by wh, in set order.
    /// </summary>
    private static List<Bitmap> TryGetBmps(int wh) {
      var imgutil = new ImageUtil();
      return ImgSrcs.Select(x => imgutil.BitmapFromImageSource(x.ImgSrc)).Select(x => new Bitmap(x, wh, wh)).ToList();
    }

    public static Bitmap GetBitmap(int wh) => Ex.Try(() => new ImageUtil().ImageMerge(Bmpss.Get(wh), wh, wh), () => new Bitmap(wh, wh));
    public static List<Bitmap> GetBitmaps(int wh) => Ex.Try(() => Bmpss.Get(wh), () => new List<Bitmap>());

    public static Bitmap GetCanlendarBitmap(int wh) {
      try { var imgutil = new ImageUtil(); return new Bitmap(imgutil.BitmapFromImageSource(GetIcon(49)), wh, wh); } catch (Exception) { }
      return null;
    }

    public static List<ImageSrc> GetIcons() => ImgSrcs;

    public static Image GetImage(IntIndex ii) {
      var bms = GetIcon(ii);
      if (null == bms) return null;
      return new Image { MaxWidth = 20, MaxHeight = 20, Source = bms };
    }

    /// <summary>
    /// Disposes the cached bitmaps before clearing them, then sends a message to the main frame
    /// window.
    /// </summary>
    public static void ClearCache() {
      if (null != imgSrcs) { imgSrcs.Clear(); imgSrcs = null; }
      Bmpss.Values.DisposeIf();
      Bmpss.Clear();
      rImgs.Clear();
      nordazaImageSetPath = null;

      var mf = App.Current.MainFrame;
      Mfc.SendMessage(mf.Hwnd, 1104, IntPtr.Zero, IntPtr.Zero);
    }
  }
}
