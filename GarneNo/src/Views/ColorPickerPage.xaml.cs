/*
 * Shows a fixed palette of color swatches plus three text boxes for the red, green and blue
 * channels, and keeps them all in step with one current color. Clicking a swatch and typing a
 * valid channel value both lead to the CurrentIntColor setter. The setter repaints the page
 * background, rewrites the three boxes and raises the bubbling ColorChanged routed event.
 * Listeners outside the page attach through ColorChangedHandler and read the new value from
 * CurrentIntColor.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalvaZo.Models.Data;
using GarneNo.Models.Platform;
using GarneNo.Models.Utils;

namespace GarneNo.Views
{
    /// <summary>
    /// ColorPickerPage.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPickerPage
    {
        public nint Data;

        /// <summary>
        /// Only CurrentIntColor and OnColorChanged assign this, so it always matches the background
        /// and the three text boxes.
        /// </summary>
        private System.Drawing.Color CurrentColor { get; set; }
        
        /// <summary>
        /// Exposes the color as a packed ARGB int, so a value read here can be written straight
        /// back without any conversion.
        /// </summary>
        public int CurrentIntColor
        {
            get
            {
                return CurrentColor.ToArgb();
            }
            set
            {
                var c = System.Drawing.Color.FromArgb(value);
                // Color equality covers all four ARGB bytes. A swatch color built by FromArgb(int)
                // from a six-digit value has alpha 0. The same RGB typed into the boxes gets alpha
                // 255, so the two count as different colors.
                if (CurrentColor == c)
                {
                    return;
                }

                // CurrentColor is assigned before the text boxes are rewritten, so any TextChanged
                // handler that runs during those writes already sees the new color.
                this.CurrentColor = c;
                // The background brush uses only R, G and B, so alpha has no effect on what is
                // shown.
                this.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(this.CurrentColor.R, this.CurrentColor.G, this.CurrentColor.B));

                this.tbColorR.Text = this.CurrentColor.R.ToString();
                this.tbColorG.Text = this.CurrentColor.G.ToString();
                this.tbColorB.Text = this.CurrentColor.B.ToString();

                // The event is raised only after a real change, because the early return above
                // skips it when the value is equal.
                this.RaiseColorChangedEvent();
            }
        }

        /// <summary>
        /// The grid has 9 rows of 13 columns, which needs 117 entries in ColorArray. NewRectange
        /// indexes the array as row * 13 + col, so any other count throws or leaves entries unused.
        /// </summary>
        readonly int ColorPickerRow = 9;
        readonly int ColorPickerCol = 13;

        /// <summary>
        /// The palette is laid out row by row: entry 14, for example, is row 1, column 1 (1 * 13 +
        /// 1). Each entry is created with FromArgb(int), so its alpha byte is 0.
        /// </summary>
        readonly System.Drawing.Color[] ColorArray = new System.Drawing.Color[] {
            System.Drawing.Color.FromArgb(0x330000),System.Drawing.Color.FromArgb(0x331900),System.Drawing.Color.FromArgb(0x333300),System.Drawing.Color.FromArgb(0x193300),
            System.Drawing.Color.FromArgb(0x003300),System.Drawing.Color.FromArgb(0x003319),System.Drawing.Color.FromArgb(0x003333),System.Drawing.Color.FromArgb(0x001933),
            System.Drawing.Color.FromArgb(0x000033),System.Drawing.Color.FromArgb(0x190033),System.Drawing.Color.FromArgb(0x330033),System.Drawing.Color.FromArgb(0x330019),
            System.Drawing.Color.FromArgb(0x000000),
            System.Drawing.Color.FromArgb(0x660000),System.Drawing.Color.FromArgb(0x663300),System.Drawing.Color.FromArgb(0x666600),System.Drawing.Color.FromArgb(0x336600),
            System.Drawing.Color.FromArgb(0x006600),System.Drawing.Color.FromArgb(0x006633),System.Drawing.Color.FromArgb(0x006666),System.Drawing.Color.FromArgb(0x003366),
            System.Drawing.Color.FromArgb(0x000066),System.Drawing.Color.FromArgb(0x330066),System.Drawing.Color.FromArgb(0x660066),System.Drawing.Color.FromArgb(0x660033),
            System.Drawing.Color.FromArgb(0x202020),
            System.Drawing.Color.FromArgb(0x990000),System.Drawing.Color.FromArgb(0x994c00),System.Drawing.Color.FromArgb(0x999900),System.Drawing.Color.FromArgb(0x4c9900),
            System.Drawing.Color.FromArgb(0x009900),System.Drawing.Color.FromArgb(0x00994c),System.Drawing.Color.FromArgb(0x009999),System.Drawing.Color.FromArgb(0x004c99),
            System.Drawing.Color.FromArgb(0x000099),System.Drawing.Color.FromArgb(0x4c0099),System.Drawing.Color.FromArgb(0x990099),System.Drawing.Color.FromArgb(0x99004c),
            System.Drawing.Color.FromArgb(0x404040),
            System.Drawing.Color.FromArgb(0xcc0000),System.Drawing.Color.FromArgb(0xcc6600),System.Drawing.Color.FromArgb(0xcccc00),System.Drawing.Color.FromArgb(0x66cc00),
            System.Drawing.Color.FromArgb(0x00cc00),System.Drawing.Color.FromArgb(0x00cc66),System.Drawing.Color.FromArgb(0x00cccc),System.Drawing.Color.FromArgb(0x0066cc),
            System.Drawing.Color.FromArgb(0x0000cc),System.Drawing.Color.FromArgb(0x6600cc),System.Drawing.Color.FromArgb(0xcc00cc),System.Drawing.Color.FromArgb(0xcc0066),
            System.Drawing.Color.FromArgb(0x606060),
            System.Drawing.Color.FromArgb(0xff0000),System.Drawing.Color.FromArgb(0xff8000),System.Drawing.Color.FromArgb(0xffff00),System.Drawing.Color.FromArgb(0x80ff00),
            System.Drawing.Color.FromArgb(0x00ff00),System.Drawing.Color.FromArgb(0x00ff80),System.Drawing.Color.FromArgb(0x00ffff),System.Drawing.Color.FromArgb(0x0080ff),
            System.Drawing.Color.FromArgb(0x0000ff),System.Drawing.Color.FromArgb(0x7f00ff),System.Drawing.Color.FromArgb(0xff00ff),System.Drawing.Color.FromArgb(0xff007f),
            System.Drawing.Color.FromArgb(0x808080),
            System.Drawing.Color.FromArgb(0xff3333),System.Drawing.Color.FromArgb(0xff9933),System.Drawing.Color.FromArgb(0xffff33),System.Drawing.Color.FromArgb(0x99ff33),
            System.Drawing.Color.FromArgb(0x33ff33),System.Drawing.Color.FromArgb(0x33ff99),System.Drawing.Color.FromArgb(0x33ffff),System.Drawing.Color.FromArgb(0x3399ff),
            System.Drawing.Color.FromArgb(0x3333ff),System.Drawing.Color.FromArgb(0x9933ff),System.Drawing.Color.FromArgb(0xff33ff),System.Drawing.Color.FromArgb(0xff3399),
            System.Drawing.Color.FromArgb(0xa0a0a0),
            System.Drawing.Color.FromArgb(0xff6666),System.Drawing.Color.FromArgb(0xffb266),System.Drawing.Color.FromArgb(0xffff66),System.Drawing.Color.FromArgb(0xb2ff66),
            System.Drawing.Color.FromArgb(0x66ff66),System.Drawing.Color.FromArgb(0x66ffb2),System.Drawing.Color.FromArgb(0x66ffff),System.Drawing.Color.FromArgb(0x66b2ff),
            System.Drawing.Color.FromArgb(0x6666ff),System.Drawing.Color.FromArgb(0xb266ff),System.Drawing.Color.FromArgb(0xff66ff),System.Drawing.Color.FromArgb(0xff66b2),
            System.Drawing.Color.FromArgb(0xc0c0c0),
            System.Drawing.Color.FromArgb(0xff9999),System.Drawing.Color.FromArgb(0xffcc99),System.Drawing.Color.FromArgb(0xffff99),System.Drawing.Color.FromArgb(0xccff99),
            System.Drawing.Color.FromArgb(0x99ff99),System.Drawing.Color.FromArgb(0x99ffcc),System.Drawing.Color.FromArgb(0x99ffff),System.Drawing.Color.FromArgb(0x99ccff),
            System.Drawing.Color.FromArgb(0x9999ff),System.Drawing.Color.FromArgb(0xcc99ff),System.Drawing.Color.FromArgb(0xff99ff),System.Drawing.Color.FromArgb(0xff99cc),
            System.Drawing.Color.FromArgb(0xe0e0e0),
            System.Drawing.Color.FromArgb(0xffcccc),System.Drawing.Color.FromArgb(0xffe5cc),System.Drawing.Color.FromArgb(0xffffcc),System.Drawing.Color.FromArgb(0xe5ffcc),
            System.Drawing.Color.FromArgb(0xccffcc),System.Drawing.Color.FromArgb(0xccffe5),System.Drawing.Color.FromArgb(0xccffff),System.Drawing.Color.FromArgb(0xcce5ff),
            System.Drawing.Color.FromArgb(0xccccff),System.Drawing.Color.FromArgb(0xe5ccff),System.Drawing.Color.FromArgb(0xffccff),System.Drawing.Color.FromArgb(0xffcce5),
            System.Drawing.Color.FromArgb(0xffffff)
        };

        public ColorPickerPage()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because InitPage fills spColorContainer, which is
            // defined in XAML.
            this.InitPage();
        }

        private void InitPage()
        {
            for (int i = 0; i < ColorPickerRow; ++i)
            {
                // Each row is a horizontal StackPanel, stacked inside spColorContainer.
                this.spColorContainer.Children.Add(this.createRow(i));
            }
        }

        private StackPanel createRow(int row)
        {
            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;

            for (int i = 0; i < ColorPickerCol; ++i)
            {
                sp.Children.Add(this.NewRectange(row,i));
            }

            return sp;
        }

        /// <summary>
        /// Builds one clickable swatch and stores its palette Color in Tag, which is where
        /// OnBorderClicked reads it back.
        /// </summary>
        private Border NewRectange(int row, int col)
        {
            Border border = new Border();
            border.BorderThickness = new Thickness(2);
            border.BorderBrush = new SolidColorBrush(Colors.Gray);
            // Each cell takes 25 plus 3 + 3 of margin, so 31 units per side; a row of 13 is 403
            // units wide.
            border.Width = 25;
            border.Height = 25;
            border.Margin = new Thickness(3);
            var c = ColorArray[row * ColorPickerCol + col];
            border.Tag = c;
            border.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(c.R, c.G, c.B));
            // With handledEventsToo set to true, the click still reaches OnBorderClicked even if
            // another element has already marked the mouse-up as handled.
            border.AddHandler(Border.MouseLeftButtonUpEvent, new RoutedEventHandler(this.OnBorderClicked), true);
            return border;
        }

        private void OnBorderClicked(object sender, RoutedEventArgs e)
        {
            var b = sender as Border;
            // The cast only works because every Border created by NewRectange carries a
            // System.Drawing.Color in Tag.
            this.CurrentIntColor = ((System.Drawing.Color)b.Tag).ToArgb();
        }

        /// <summary>
        /// Uses the Bubble strategy, so any ancestor element can handle ColorChanged as well as
        /// direct subscribers.
        /// </summary>
        private static readonly RoutedEvent ColorChangedEvent = EventManager.RegisterRoutedEvent("ColorChanged",
                                                                             RoutingStrategy.Bubble,
                                                                             typeof(RoutedEventHandler),
                                                                             typeof(ColorPickerPage));

        /// <summary>
        /// Plain add/remove wrapper over the routed event, so C# code can use += and -=.
        /// </summary>
        public event RoutedEventHandler ColorChangedHandler
        {
            add
            {
                this.AddHandler(ColorPickerPage.ColorChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(ColorPickerPage.ColorChangedEvent, value);
            }
        }

        private void RaiseColorChangedEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ColorPickerPage.ColorChangedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Rebuilds the color with only the edited channel replaced. For example, with the current
        /// color (10, 20, 30), typing 200 in the red box gives (200, 20, 30). Text that is empty or
        /// will not parse leaves the color as it is.
        /// </summary>
        private void OnColorChanged(object sender, TextChangedEventArgs e)
        {
            var v = 0;
            // v is already known to be within 0 to 255 here, so the byte casts below lose nothing.
            if (!this.CheckColorValue(sender as TextBox, out v))
            {
                return;
            }

            if (this.tbColorR == sender)
            {  
                this.CurrentIntColor = System.Drawing.Color.FromArgb((byte)v, this.CurrentColor.G, this.CurrentColor.B).ToArgb();
            }
            if (this.tbColorG == sender)
            {
                this.CurrentIntColor = System.Drawing.Color.FromArgb(this.CurrentColor.R, (byte)v, this.CurrentColor.B).ToArgb();
            }
            if (this.tbColorB == sender)
            {
                this.CurrentIntColor = System.Drawing.Color.FromArgb(this.CurrentColor.R, this.CurrentColor.G, (byte)v).ToArgb();
            }
        }

        /// <summary>
        /// Out-of-range text is replaced with the nearest limit and the method returns false for
        /// that pass. Writing Text raises TextChanged again, so for "300" the box becomes "255",
        /// and a handler running on that second change receives 255.
        /// </summary>
        private bool CheckColorValue(TextBox tb, out int c)
        {
            if (!Int32.TryParse(tb.Text, out c))
            {
                return false;
            }

            if (c < 0)
            {
                tb.Text = "0";
                return false;
            }

            if (c > 255)
            {
                tb.Text = "255";
                return false;
            }

            return true;
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any typed text that is not an integer, so letters and a minus sign cannot be
            // typed. Negative values can therefore only arrive through other means, which is why
            // CheckColorValue still clamps below 0.
            e.Handled = !int.TryParse(e.Text, out var _);
        }
    }
}
