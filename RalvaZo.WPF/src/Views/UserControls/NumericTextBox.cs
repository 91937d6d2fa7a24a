/*
 * Text box that drops typed input unless ToNumber turns it into a whole number. A result of 3
 * passes, while 2.5 or null is marked handled and never inserted.
 */
using System.Windows.Controls;
using System.Windows.Input;
using RalvaZo.Models.Data;
namespace RalvaZo.WPF.Views.UserControls
{
    public class NumericTextBox : TextBox
    {
        protected override void OnPreviewTextInput( TextCompositionEventArgs e )
        {
            double? num = e.Text.ToNumber();
            if( num == null || num != (int)num )
            {
                e.Handled = true;
            }

            base.OnPreviewTextInput( e );
        }
    }
}
