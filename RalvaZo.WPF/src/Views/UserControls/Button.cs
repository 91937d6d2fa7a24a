/*
 * Button subclass that loads its style when constructed and lets XAML set a corner radius. Once
 * the template is applied, that radius is bound onto the template's border element.
 */
using System.Windows;
using System.Windows.Controls;
using RalvaZo.WPF.Models.Data;

namespace RalvaZo.WPF.Views.UserControls
{
    public class Button : System.Windows.Controls.Button
    {
        /// <summary>
        /// Reuses the Border's corner radius property identifier instead of registering a new one.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = Border.CornerRadiusProperty;
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue( CornerRadiusProperty );
            set => SetValue( CornerRadiusProperty , value );
        }

        public Button()
        {
            this.LoadStyle();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var border = (Border)GetTemplateChild( "border" );
            // The template must contain a Border named border. The binding copies this button's
            // CornerRadius onto it and follows later changes.
            border.SetBinding(Border.CornerRadiusProperty, new System.Windows.Data.Binding(nameof(CornerRadius)) { Source = this });
        }

       protected override void OnClick()
        {            
            base.OnClick();
        }
    }
}
