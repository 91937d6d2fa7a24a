/*
 * Turns the ConverterBool result into Visible or Collapsed. Because the class lists
 * IValueConverter again, bindings call these new methods rather than the hidden base ones.
 */
using RalvaZo.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalvaZo.WPF.ViewModels.Converters {
    public class ConverterVisibility : ConverterBool, IValueConverter {
        public new object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Any result that is not a bool, including null, counts as false and collapses the
            // element.
            return (base.Convert(value, targetType, parameter, culture) as bool?).GetValueOrDefault() ?
                Visibility.Visible : Visibility.Collapsed;
        }
        public new object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Takes the value if it is a Visibility, else the parameter, else Hidden. For example,
            // a string value with no parameter gives Hidden, which is false.
            return ((value as Visibility?) ?? (parameter as Visibility?) ?? Visibility.Hidden) == Visibility.Visible;
        }
    }
}
