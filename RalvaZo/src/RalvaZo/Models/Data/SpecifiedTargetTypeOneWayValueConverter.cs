using System;
using System.Globalization;

namespace RalvaZo.Models.Data
{
	/// <summary>
	/// One-way converter whose result type is fixed by T; the requested target type is not used.
	/// </summary>
	public abstract class SpecifiedTargetTypeOneWayValueConverter<T> : OneWayValueConverter
	{
		protected abstract T Convert(object value, object parameter, CultureInfo culture);

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, parameter, culture);
		}
	}

	/// <summary>
	/// Also fixes the source type: a value that is not a TV is converted as default(TV).
	/// </summary>
	public abstract class SpecifiedValueTypeSpecifiedTargetTypeOneWayValueConverter<TV, TT> : SpecifiedTargetTypeOneWayValueConverter<TT>
	{
		protected abstract TT Convert(TV value, object parameter, CultureInfo culture);

		protected override TT Convert(object value, object parameter, CultureInfo culture)
		{
			return Convert(value is TV tv ? tv : default, parameter, culture);
		}
	}
}
