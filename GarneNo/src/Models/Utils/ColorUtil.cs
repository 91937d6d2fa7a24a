/*
 * Converts colours between System.Drawing and WPF media types and from packed integer or
 * hex-string forms, and uses those conversions to fill a WPF resource dictionary with solid
 * brushes. UpdateColorResrc parses each name/hex pair into a brush and falls back to the matching
 * entry of a default dictionary when the value is empty or fails to parse. The extension method
 * feeds it theme colours fetched from the database together with the application's bundled
 * Colors.xaml, with every failure absorbed by Try.
 */
using static RalvaZo.Models.Ex;
using System;
using System.Collections.Generic;
using System.Windows;
using SysCol = System.Drawing.Color;
using WndrCol = System.Windows.Media.Color;
using WndrBrush = System.Windows.Media.Brush;
using WndrBrsh = System.Windows.Media.SolidColorBrush;

namespace GarneNo.Models.Utils
{
    public class ColorUtil
    {
        #region Convert
        public WndrCol ToWndColor(SysCol c) { return WndrCol.FromArgb(c.A, c.R, c.G, c.B); }
        public SysCol FromWndColor(WndrCol c) { return SysCol.FromArgb(c.A, c.R, c.G, c.B); }
        public WndrBrush ToWndBrush(SysCol c) { return new WndrBrsh(ToWndColor(c)); }
        public SysCol FromWndBrush(WndrBrush b)
        {
            // Only solid brushes carry a single colour; gradient, image and other brushes map to
            // Transparent.
            if (b is WndrBrsh bs)
                return FromWndColor(bs.Color);
            return SysCol.Transparent;
        }
        /// <summary>
        /// Keeps alpha and swaps red and blue: 0x00FF8040 unpacks to A=00, R=FF, G=80, B=40 and
        /// comes back as R=40, G=80, B=FF, still with alpha 00.
        /// </summary>
        public SysCol FromArgbRef(int cArgbRef)
        {
            var c = SysCol.FromArgb(cArgbRef);
            return SysCol.FromArgb(c.A, c.B, c.G, c.R);
        }
        /// <summary>
        /// The string is parsed as a base-16 Int32 in AARRGGBB order, so "FF0000FF" is opaque blue,
        /// while a six-digit "FF0000" has alpha 0 and comes out as fully transparent red.
        /// </summary>
        public SysCol FromArgbString(string cArgbHexStr)
        {
            return SysCol.FromArgb(Convert.ToInt32(cArgbHexStr, 16));
        }
        #endregion

        #region Manipulate
        /// <summary>
        /// All four channels, alpha included, are multiplied and truncated, so rate 0.5 turns
        /// (A255,R200,G100,B50) into (127,100,50,25), giving a brush that is both darker and more
        /// transparent.
        /// </summary>
        public WndrBrsh BrushGear(WndrBrsh b, double rate)
        {
            return new WndrBrsh(WndrCol.FromArgb((byte)(b.Color.A * rate), (byte)(b.Color.R * rate), (byte)(b.Color.G * rate), (byte)(b.Color.B * rate)));
        }
        #endregion

        #region Color Resource Dictionary 판
        public void UpdateColorResrc(ResourceDictionary colorDict, List<RalvaZo.Models.Data.MutableKeyValuePair<string, string>> colorPairs, ResourceDictionary defColorDict = null)
        {
            foreach (var colorPair in colorPairs)
            {
                // once is set only after a successful parse; an empty value or one that Convert
                // rejects leaves it false, so the default entry is copied, and if the default
                // dictionary has no such key the existing entry stays as it was.
                var once = false;
                if (!string.IsNullOrEmpty(colorPair.Value))
                {
                    try
                    {
                        colorDict[colorPair.Key] = ToWndBrush(FromArgbString(colorPair.Value));
                        once = true;
                    }
                    catch (Exception) { }
                }
                if (!once && defColorDict != null && defColorDict.Contains(colorPair.Key))
                    colorDict[colorPair.Key] = defColorDict[colorPair.Key];
            }
        }
        #endregion
    }
    #region Ex
    public static class ColorExt
    {
        #region Resource Dictionary 판
        public static void TryUpdateColorRescrFromDb(this FrameworkElement fe)
        {
            // Any exception, whether from loading the XAML or from the database fetch, is absorbed
            // by Try, which can leave fe.Resources only partly updated.
            Try(new Action(() =>
            {
                var defColors = new ResourceDictionary() { Source = new Uri("pack://application:,,,/GarneNo;component/Resources/Styles/Colors.xaml") };
                var colorUitl = new ColorUtil();
                colorUitl.UpdateColorResrc(fe.Resources, Platform.App.Current.DbUsage.FetchThemeColors(Config.ResrcCfg.cColorNames), defColors);
            }));
        }
        #endregion
    }
    #endregion
}
