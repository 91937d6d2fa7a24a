/*
 * Text box that keeps its text matching the TextRegex pattern. Typed input is filtered before
 * insertion. Text set directly, or left behind by a changed pattern, is reverted or cleared.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalvaZo.WPF.Models.Data;

namespace RalvaZo.WPF.Views.UserControls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty TextRegexProperty =
            DependencyProperty.Register( nameof(TextRegex) , typeof(string) , typeof(TextBox) );

        public string TextRegex
        {
            get => (string)GetValue( TextRegexProperty );
            set => SetValue( TextRegexProperty , value );
        }

        public TextBox()
        {
            this.LoadStyle();

        }

        protected override void OnPreviewTextInput( TextCompositionEventArgs e )
        {
            // Only the typed fragment is tested, not the text it would produce. With a pattern of
            // ^[0-9]+$, typing 7 is accepted and typing x is swallowed.
            if( !MatchTextRegex( e.Text ) )
            {
                e.Handled = true;
            }
            base.OnPreviewTextInput( e );
          
        }

        protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnPropertyChanged( e );

            if( TextRegexProperty == e.Property )
            {
                // A new pattern clears existing text that no longer fits it.
                if( !MatchTextRegex( Text ) )
                {
                    Text = string.Empty;
                }
            }
            if( TextProperty == e.Property )
            {
                if( e.NewValue is string newText && !MatchTextRegex( newText ) )
                {
                    // Resetting Text re-enters this method. The old text matches and empty text
                    // always matches, so the second pass changes nothing and the recursion stops.
                    if( e.OldValue is string oldText )
                    {
                        if(MatchTextRegex(oldText))
                            Text = oldText;
                        else 
                            Text = string.Empty;
                    }
                    else
                        Text = string.Empty;
                }
            }
        }

        private bool MatchTextRegex( string text )
        {
            // An empty pattern or empty text always counts as a match, so clearing the box is
            // always allowed. An invalid pattern makes Regex.IsMatch throw.
            if( string.IsNullOrEmpty( TextRegex ) )
                return true;
            if( string.IsNullOrEmpty( text ) )
                return true;
            if( Regex.IsMatch( text , TextRegex ) )
                return true;
            return false;
        }
    }
}
