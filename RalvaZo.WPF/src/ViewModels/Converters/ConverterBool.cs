/*
 * Adapts a single ConvBool instance to WPF's IValueConverter by forwarding both directions with
 * their arguments unchanged. This gives XAML bindings, and ConverterVisibility, one bool
 * conversion to share.
 */
using RalvaZo.Models;
using RalvaZo.Models.Conv;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalvaZo.WPF.ViewModels.Converters {
    public class ConverterBool : IValueConverter {
        private readonly ConvBool rConvBool = new ConvBool();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return rConvBool.Convert(value, targetType, parameter, culture);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return rConvBool.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
