/*
 * Maps a bool to Visibility for one-way bindings: true shows the element and false collapses it,
 * so it takes no layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using RalvaZo.Models.Data;

namespace RalvaZo.WPF.ViewModels.Converters {
    public class BoolVisibilityConverter : SpecifiedValueTypeSpecifiedTargetTypeOneWayValueConverter<bool, Visibility> {
        protected override Visibility Convert(bool value, object parameter, CultureInfo culture) {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
