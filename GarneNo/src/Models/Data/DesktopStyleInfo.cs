/*
 * Wraps a DesktopInfo record as a bindable style. Each setter writes the raw value into its DI
 * slot through DataAt, then raises notifications for the property and for anything derived from
 * it, such as brushes, HasImage or FontText. Getters turn stored values into WPF-ready forms and
 * substitute defaults for an empty font name or a zero size. Colors are stored with red in the low
 * byte and blue in bits 16–23, and are swapped on the way in and out. After bulk changes through
 * Update or ClearAllData, every bound property is announced again.
 */
using RalvaZo.Models.Data;
using RalvaZo.Models.Items;
using RalvaZo.Models.Utils;
using GarneNo.Models.Items;
using GarneNo.Models.Platform;
using System;
using System.Windows;
using System.Windows.Media;
using NordazaColor = System.Drawing.Color;
using Colors = System.Windows.Media.Colors;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;
using FontWeight = System.Windows.FontWeight;
using SystemColors = System.Windows.SystemColors;

namespace GarneNo.Models.Data {
  public class DesktopStyleInfo : DesktopInfo {
    public new DisplayStyle ImageDisplayStyle { get => (DisplayStyle)ImageType; set { DataAt((int)DI.IMAGETYPE, (int)value); NotifyPropertyChanged(); } }
    public int Priority { get; set; } = 0;

    /// <summary>
    /// When non-null, this color replaces Background in BackgroundBrush; setting it back to null
    /// makes the brush use Background again.
    /// </summary>
    private NordazaColor? bgImageLeftTopColor = null;
    public NordazaColor? BgImageLeftTopColor { get => bgImageLeftTopColor; set { bgImageLeftTopColor = value; NotifyPropertyChanged(nameof(BackgroundBrush)); } }
    public SolidColorBrush BackgroundBrush { get { NordazaColor c = BgImageLeftTopColor ?? Background; return new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B)); } }
    public NordazaColor Background { get => FromColorRef(BgColor); set { DataAt((int)DI.BGCOLOR, ToColorRef(value)); NotifyPropertyChanged(nameof(BackgroundBrush)); } }

    public SolidColorBrush ForegroundBrush { get { NordazaColor c = Foreground; return new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B)); } }
    public NordazaColor Foreground { get => FromColorRef(TextColor); set { DataAt((int)DI.TEXTCOLOR, ToColorRef(value)); NotifyPropertyChanged(nameof(ForegroundBrush)); } }

    public string Image { get => base.Image; set { DataAt((int)DI.IMAGE, value); NotifyPropertyChanged(); NotifyPropertyChanged(nameof(HasImage)); } }
    public bool HasImage => !string.IsNullOrEmpty(Image);
    public string FontFamilyName { get => string.IsNullOrEmpty(TextFont) ? "Tahoma" : TextFont; set { DataAt((int)DI.TEXTFONT, value); NotifyPropertyChanged(); NotifyPropertyChanged(nameof(FontText)); } }
    /// <summary>
    /// The setter rounds up because the slot holds an int, so 10.2 is stored as 11. A stored 0
    /// reads back as 14.
    /// </summary>
    public float FontSize { get => TextSize == 0 ? 14 : TextSize; set { DataAt((int)DI.TEXTSIZE, (int)Math.Ceiling((double)value)); NotifyPropertyChanged(); NotifyPropertyChanged(nameof(FontText)); } }
    public string FontText => $"{FontFamilyName} {FontSize}pt";

    /// <summary>
    /// Tahoma is the fallback family, matching the FontFamilyName default, for glyphs the chosen
    /// font lacks.
    /// </summary>
    public Typeface FontTypeface => new Typeface(new FontFamily(FontFamilyName), default, default, default, new FontFamily("Tahoma"));
    public Size FmtFontSize {
      // Measures a single "M" with the current typeface, size and brush, giving an approximate
      // character cell.
      get { var fmt = new FormattedText("M", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, FontTypeface, FontSize, ForegroundBrush, new NumberSubstitution(), TextFormattingMode.Display); return new Size(fmt.Width, fmt.Height); }
    }

    // Constructors

    public DesktopStyleInfo() { }

    public DesktopStyleInfo(DesktopInfo di) : base(di) { }

    // Functions

    private NordazaColor FromColorRef(int cr) {
      // Example: a stored 0x000000FF has 255 in its low byte, which becomes red, so the result is
      // opaque red. Alpha is always forced to 255.
      NordazaColor c = NordazaColor.FromArgb(cr);
      return NordazaColor.FromArgb(255, c.B, c.G, c.R);
    }
    /// <summary>
    /// This is the inverse of FromColorRef with alpha 0: opaque red becomes 0x000000FF, and the
    /// source alpha is dropped.
    /// </summary>
    private int ToColorRef(NordazaColor c) {
      return NordazaColor.FromArgb(0, c.B, c.G, c.R).ToArgb();
    }
    public void NotifyAllPropertiesChanged() {
      NotifyPropertyChanged(nameof(BackgroundBrush));
      NotifyPropertyChanged(nameof(ForegroundBrush));
      NotifyPropertyChanged(nameof(FontSize));
      NotifyPropertyChanged(nameof(FontFamilyName));
      NotifyPropertyChanged(nameof(FontText));
      NotifyPropertyChanged(nameof(Image));
      NotifyPropertyChanged(nameof(HasImage));
      NotifyPropertyChanged(nameof(ImageDisplayStyle));
    }

    /// <summary>
    /// Changes made by base.Update raise none of this class's notifications, so every derived
    /// property is announced afterwards.
    /// </summary>
    public override void Update(NordazaItem bi) {
      base.Update(bi);
      NotifyAllPropertiesChanged();
    }

    public override void ClearAllData() {
      base.ClearAllData();
      NotifyAllPropertiesChanged();
    }
  }
}
