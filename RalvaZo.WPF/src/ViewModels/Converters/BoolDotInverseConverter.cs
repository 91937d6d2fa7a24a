/*
 * Makes the model-layer BoolDotInverseConverter usable as a WPF IValueConverter. ConvertBack is
 * forwarded to the base explicitly, and Convert is satisfied by a matching public member the base
 * supplies.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalvaZo.Models;
using RalvaZo.Models.Data;

namespace RalvaZo.WPF.ViewModels.Converters {
    public class BoolDotInverseConverter: RalvaZo.Models.Converters.BoolDotInverseConverter, IValueConverter {
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            => base.ConvertBack(value, targetType, parameter, culture);
    }
}
