/*
 * Converts in both directions through optional delegates, with the same fallbacks each way.
 */
using System;
using System.Globalization;

namespace RalvaZo.Models.Data
{
	//like WPF's value converter but less type converter
	public class RelayValueConverter
	{
		private readonly Func<object, Type, object, CultureInfo, object> rConvertHandler;
		private readonly Func<object, Type, object, CultureInfo, object> rConvertBackHandler;

		public RelayValueConverter(Func<object, Type, object, CultureInfo, object> convertHandler, Func<object, Type, object, CultureInfo, object> convertBackHandler)
		{
			this.rConvertHandler = convertHandler;
			this.rConvertBackHandler = convertBackHandler;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A missing handler or a null result falls back to the input value, and a null input
			// falls back to parameter. A handler that returns null gives 5 for an input of 5, and
			// parameter for an input of null.
			var rs = rConvertHandler?.Invoke(value, targetType, parameter, culture) ?? value;
			if (rs == null) rs = parameter;
			return rs;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var rs = rConvertBackHandler?.Invoke(value, targetType, parameter, culture) ?? value;
			if (rs == null) rs = parameter;
			return rs;
		}
	}
}
