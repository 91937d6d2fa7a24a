/*
 * Exposes the base RelayValueConverter to WPF bindings. Convert and ConvertBack are implemented
 * explicitly and forward their arguments unchanged to the base methods, which run the delegates
 * given to the constructor.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace RalvaZo.WPF.Models.Data
{
    public class RelayValueConverter : RalvaZo.Models.Data.RelayValueConverter, IValueConverter
    {
        public RelayValueConverter(Func<object, Type, object, CultureInfo, object> convertHandler, Func<object, Type, object, CultureInfo, object> convertBackHandler)
            : base(convertHandler, convertBackHandler)
        {
        }

        /// <summary>
        /// Without a back handler, converting back passes the value through.
        /// </summary>
        public RelayValueConverter(Func<object, Type, object, CultureInfo, object> convertHandler)
            : base(convertHandler, null)
        {
        }

        /// <summary>
        /// Because this is an explicit implementation, these methods are reached only through an
        /// IValueConverter reference, as bindings use it.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => base.Convert(value, targetType, parameter, culture);

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => base.ConvertBack(value, targetType, parameter, culture);
    }
}
