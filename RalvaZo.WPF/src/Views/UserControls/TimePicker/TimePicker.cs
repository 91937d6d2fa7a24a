/*
 * Button that shows a time as its caption and, when clicked, opens a centered popup holding a
 * TimeSelector. Time is stored in TimeSelector.TimeProperty on the button itself.
 * OnPropertyChanged copies each new value into the selector and rewrites the caption. Closing the
 * popup copies the selector's time back and raises TimeChanged only when it differs. StaysOpen is
 * false, so a click outside also closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using RalvaZo.Models.Data;

namespace RalvaZo.WPF.Views.UserControls.TimePicker
{
    /// <summary>
    /// Represents a time picker
    /// </summary>
    public class TimePicker : Button
    {
        /// <summary>
        /// Reuses the dependency property that TimeSelector defines, which is why OnPropertyChanged
        /// matches it by the name "Time".
        /// </summary>
        public AnalogueTime Time { get { return (AnalogueTime)GetValue(TimeSelector.TimeProperty); } set { SetValue(TimeSelector.TimeProperty, value); } }
        public string TimeFormat { get; set; }

        public event EventHandler TimeChanged;

        Popup timerSelectorPopup;
        TimeSelector timeSelector;

        public TimePicker()
        {
            // Property changes raised here run OnPropertyChanged before timeSelector exists; that
            // is harmless only because the name check skips everything but Time.
            Style = null;
            Click += OnTimeSelectionStarting;

            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;

            timeSelector = new TimeSelector()
            {
                Width = 350,
                Height = 350,
                Background = Brushes.Teal,
                HourTickBrush = Brushes.White,
                MinuteTickBrush = Brushes.DarkGray,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(5)
            };
            // Time holds only the property default here; the real start value arrives through the
            // assignment below.
            timeSelector.Time = this.Time;

            timerSelectorPopup = new Popup
            {
                AllowsTransparency = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                StaysOpen = false,
                Placement = PlacementMode.Center,
                PlacementTarget = this,
                Child = timeSelector
            };
            timerSelectorPopup.Closed+= OnTimeSelected;

            // Runs after the selector exists, so OnPropertyChanged can pass this current time to
            // it and set the caption.
            this.Time = new AnalogueTime(DateTime.Now.TimeOfDay);
            this.FontSize = 18;
        }

        void OnTimeSelected(object sender, EventArgs e)
        {
            // Closing the popup without picking a different time raises no event.
            if (Time != timeSelector.Time)
            {
                this.Time = timeSelector.Time;
                TimeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void OnTimeSelectionStarting(object sender, RoutedEventArgs e)
        {
            timerSelectorPopup.IsOpen = true;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (Equals(e.Property.Name, "Time"))
            {
                timeSelector.Time = this.Time;
                this.Content = this.Time.ToTimeSpan().ToTimeString();
            }
        }
    }
}
