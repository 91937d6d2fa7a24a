using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalvaZo.WPF.Views.UserControls.TimePicker
{
    /// <summary>
    /// Clock face to pick a time: a click in the inner ring sets the hour, in the outer ring the
    /// minute, and in the centre it switches between AM and PM.
    /// </summary>
    public class TimeSelector : Control
    {
        /// <summary>
        /// AffectsRender makes any change of Time redraw the face through OnRender.
        /// </summary>
        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register(nameof(Time), typeof(AnalogueTime), typeof(TimeSelector),
                new FrameworkPropertyMetadata(default(AnalogueTime), FrameworkPropertyMetadataOptions.AffectsRender));

        public AnalogueTime Time
        {
            get => (AnalogueTime)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        public static readonly DependencyProperty HourTickBrushProperty =
            DependencyProperty.Register(nameof(HourTickBrush), typeof(Brush), typeof(TimeSelector),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush HourTickBrush
        {
            get => (Brush)GetValue(HourTickBrushProperty);
            set => SetValue(HourTickBrushProperty, value);
        }

        public static readonly DependencyProperty MinuteTickBrushProperty =
            DependencyProperty.Register(nameof(MinuteTickBrush), typeof(Brush), typeof(TimeSelector),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush MinuteTickBrush
        {
            get => (Brush)GetValue(MinuteTickBrushProperty);
            set => SetValue(MinuteTickBrushProperty, value);
        }

        /// <summary>
        /// Uses the actual size, so in a non-square control the face is centred and sized by the
        /// shorter side.
        /// </summary>
        private Point Center => new Point(ActualWidth / 2, ActualHeight / 2);

        /// <summary>
        /// Radius inside the border.
        /// </summary>
        private double Radius => Math.Max(0, Math.Min(ActualWidth, ActualHeight) / 2 - BorderThickness.Left);

        /// <summary>
        /// Point at the given fraction of the radius, degrees clockwise from twelve o'clock.
        /// </summary>
        private Point OnFace(double degrees, double fraction)
        {
            var rad = degrees * Math.PI / 180;
            // Y is subtracted because screen Y grows downward; 90 degrees at fraction 1 gives the
            // point at three o'clock.
            return new Point(Center.X + Math.Sin(rad) * Radius * fraction, Center.Y - Math.Cos(rad) * Radius * fraction);
        }

        protected override void OnRender(DrawingContext dc)
        {
            var border = BorderThickness.Left;
            // A pen is centred on the outline, so the ellipse sits half a border in: 100 by 80
            // with border 4 gives 40 - 2 = 38.
            var outer = Math.Min(ActualWidth, ActualHeight) / 2 - border / 2;
            // Nothing is drawn when the control is too small to hold the border.
            if (outer <= 0)
                return;
            dc.DrawEllipse(Background, new Pen(BorderBrush, border), Center, outer, outer);

            var hourPen = new Pen(HourTickBrush, 3);
            var minutePen = new Pen(MinuteTickBrush, 1);
            for (int i = 0; i < 60; ++i)
            {
                var isHour = 0 == i % 5;
                // Ticks are 6 degrees apart; every fifth one marks an hour, so it is thicker and
                // starts further in.
                dc.DrawLine(isHour ? hourPen : minutePen, OnFace(i * 6, isHour ? 0.8 : 0.88), OnFace(i * 6, 0.95));
            }

            var time = Time;
            // The hour hand moves on with the minutes: 3:30 gives (3 + 0.5) * 30 = 105 degrees,
            // and 12 points to the top.
            dc.DrawLine(new Pen(HourTickBrush, 6), Center, OnFace((time.Hour % 12 + time.Minute / 60.0) * 30, 0.5));
            dc.DrawLine(new Pen(MinuteTickBrush, 3), Center, OnFace(time.Minute * 6, 0.75));

            // The AM/PM label uses HourTickBrush and falls back to Foreground when it is null.
            var text = new FormattedText(time.Meridiem.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, HourTickBrush ?? Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            // Centred horizontally, with its top edge 0.15 of the radius below the centre.
            dc.DrawText(text, new Point(Center.X - text.Width / 2, Center.Y + Radius * 0.15));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var v = e.GetPosition(this) - Center;
            // Max(1, Radius) avoids dividing by zero when the control has no size; distance is the
            // fraction of the radius.
            var distance = v.Length / Math.Max(1, Radius);
            // Clicks outside the face are ignored and left unhandled.
            if (distance > 1)
                return;

            var time = Time;
            // Degrees clockwise from twelve o'clock, 0 to 360.
            var degrees = (Math.Atan2(v.X, -v.Y) * 180 / Math.PI + 360) % 360;
            // Zones by distance: below 0.2 toggles AM/PM, up to 0.6 sets the hour, beyond that the
            // minute. At 350 degrees the hour rounds to 12, and % 12 makes it 0; at 357 degrees
            // the minute rounds to 60, and % 60 makes it 0.
            if (distance < 0.2)
                Time = new AnalogueTime(time.Hour, time.Minute, Meridiem.AM == time.Meridiem ? Meridiem.PM : Meridiem.AM);
            else if (distance < 0.6)
                Time = new AnalogueTime((int)Math.Round(degrees / 30) % 12, time.Minute, time.Meridiem);
            else
                Time = new AnalogueTime(time.Hour, (int)Math.Round(degrees / 6) % 60, time.Meridiem);
            e.Handled = true;
        }
    }
}
