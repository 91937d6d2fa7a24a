/*
 * Compares a bound value with the converter parameter to produce a bool, and turns a true bool
 * back into the enum member the parameter names. This lets several controls each stand for one
 * value of a shared property.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalvaZo.WPF.ViewModels.Converters {
    public class BoolConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return Binding.DoNothing; }
            // With no parameter, the value itself is parsed as a bool, and false is passed to
            // Ex.Try as the fallback.
            if (parameter == null) { return Ex.Try(() => value.ParseBool(), false); }
            if (value.GetType() == parameter.GetType()) { return object.Equals(value, parameter); }
            if (value.GetType().IsEnum) {
                // Enum values compare by member name, so a value whose ToString is "Red" with
                // parameter "Red" gives true.
                if (parameter is string s) { return object.Equals(value.ToString(), s); }
            }
            return object.Equals(value.ToString(), parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null) { return Binding.DoNothing; }
            if (parameter == null) { throw new NotSupportedException("Do not support convert back to type(" + targetType.FullName + ")"); }
            // Only a true value writes back; any other value returns DoNothing so the source keeps
            // its value.
            if (!Ex.Try(() => value.ParseBool(), false)) { return Binding.DoNothing; }
            if (targetType.IsEnum) {
                string s = parameter as string ?? parameter.ToString();
                // Enum.Parse throws when the parameter names no member of the target enum.
                return Enum.Parse(targetType, s);
            }
            throw new NotSupportedException("Do not support convert back to type(" + targetType.FullName + ")");
        }
    }
}
