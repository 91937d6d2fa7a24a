/*
 * Base for one-way converters: subclasses implement Convert, while ConvertBack always throws the
 * exception built for MsgCode.IgnoredImplementation.
 */
using RalvaZo.Models.Extensions;
using System;
using System.Globalization;

namespace RalvaZo.Models.Data
{
	public abstract class OneWayValueConverter
	{
		public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw MsgCode.IgnoredImplementation.TryGetException();
		}
	}
}
