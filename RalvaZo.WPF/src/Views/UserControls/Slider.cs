/*
 * Slider that loads its style when constructed and keeps three string prompts mirroring Minimum,
 * Maximum and Value while IsPromptEnabled is true. Each range override refreshes its own prompt,
 * and switching the flag on copies all three current values at once.
 */
using System.Windows;
using System.Windows.Controls;
using RalvaZo.WPF.Models.Data;

namespace RalvaZo.WPF.Views.UserControls
{
    public class Slider : System.Windows.Controls.Slider
    {
        /// <summary>
        /// Prompt texts are plain display strings. They are written by the overrides below only
        /// while prompting is enabled, and otherwise only by callers.
        /// </summary>
        public static readonly DependencyProperty PromptMinimumProperty =
            DependencyProperty.Register( nameof(PromptMinimum) , typeof(string) , typeof(Slider) );

        public string PromptMinimum
        {
            get => (string)GetValue( PromptMinimumProperty );
            set => SetValue( PromptMinimumProperty , value );
        }

        public static readonly DependencyProperty PromptMaximumProperty =
            DependencyProperty.Register( nameof(PromptMaximum) , typeof(string) , typeof(Slider) );

        public string PromptMaximum
        {
            get => (string)GetValue( PromptMaximumProperty );
            set => SetValue( PromptMaximumProperty , value );
        }

        public static readonly DependencyProperty PromptValueProperty =
            DependencyProperty.Register( nameof(PromptValue) , typeof(string) , typeof(Slider) );

        public string PromptValue
        {
            get => (string)GetValue( PromptValueProperty );
            set => SetValue( PromptValueProperty , value );
        }

        /// <summary>
        /// Registered without metadata, so it starts as false and no prompt is filled until it is
        /// switched on.
        /// </summary>
        public static readonly DependencyProperty IsPromptEnabledProperty =
            DependencyProperty.Register( nameof(IsPromptEnabled) , typeof(bool) , typeof(Slider) );

        public bool IsPromptEnabled
        {
            get => (bool)GetValue( IsPromptEnabledProperty );
            set => SetValue( IsPromptEnabledProperty , value );
        }

        public Slider()
        {
            this.LoadStyle();
        }

        protected override void OnMinimumChanged( double oldMinimum , double newMinimum )
        {
            base.OnMinimumChanged( oldMinimum , newMinimum );
            // Interpolation formats with the current culture, so a minimum of 2.5 may appear as
            // "2,5".
            if( IsPromptEnabled )
                PromptMinimum = $"{newMinimum}";
        }

        protected override void OnMaximumChanged( double oldMaximum , double newMaximum )
        {
            base.OnMaximumChanged( oldMaximum , newMaximum );
            if( IsPromptEnabled )
                PromptMaximum = $"{newMaximum}";
        }

        protected override void OnValueChanged( double oldValue , double newValue )
        {
            base.OnValueChanged( oldValue , newValue );
            // Every value change rewrites PromptValue while enabled, so a bound prompt follows the
            // thumb as it is dragged.
            if( IsPromptEnabled )
                PromptValue = $"{newValue}";
        }

        protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnPropertyChanged( e );
            // Switching the flag off leaves the last prompt texts in place. Only switching it on
            // refreshes them, so changes to the range made while disabled are caught up here.
            if( IsPromptEnabledProperty == e.Property )
            {
                if( IsPromptEnabled )
                {
                    PromptMinimum = $"{Minimum}";
                    PromptMaximum = $"{Maximum}";
                    PromptValue = $"{Value}";
                }
            }
        }
    }
}
