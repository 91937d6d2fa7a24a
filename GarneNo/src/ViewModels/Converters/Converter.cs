/*
 * Bridges message types and booleans to WPF bindings. The bool inverter forwards both directions
 * to one ConvBoolInverse instance. The two message-type converters unbox the bound value as
 * MsgType and map it to display text or to a numbered icon. They swallow any failure, so a binding
 * receives an empty string or the icon for 0 instead of an exception.
 */
using RalvaZo.Models.Conv;
using RalvaZo.Models.Data;
using GarneNo.Models.Data;
using GarneNo.Models.Platform;
using System;
using System.Windows.Data;

namespace GarneNo.ViewModels.Converters
{
	public sealed class ConverterBoolInverse : IValueConverter
	{
		readonly ConvBoolInverse rConv = new ConvBoolInverse();

		public object Convert(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
		{
			return rConv.Convert(value, targetType, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
		{
			return rConv.ConvertBack(value, targetType, parameter, culture);
		}
	}

	public class ConverterMsgTypeName : OneWayValueConverter
	{
		public override object Convert(object msgType, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
		{
			try
			{
				var mType = (MsgType)msgType;
				if (mType == MsgType.User)
				{
					// Only User gets a localized label, and only when the running app is an AApp
					// and the "str_user" resource is non-empty; otherwise the enum name is used.
					var userText = (Models.Platform.App.Current as RalvaZo.WPF.Models.Platform.AApp)?.GetString("str_user");
					if (!string.IsNullOrEmpty(userText)) return userText;
				}
				return string.Format("{0}", mType);
			}
			catch (Exception) { }
			return string.Empty;
		}
	}

	public class ConverterMsgTypeImage : OneWayValueConverter
	{
		public override object Convert(object msgType, Type targetType, object parameter, global::System.Globalization.CultureInfo culture)
		{
			// Stays 0 for every type not listed and when the value cannot be unboxed as MsgType,
			// for example null.
			var iconID = 0;
			try
			{
				var mType = (MsgType)msgType;
				switch (mType)
				{
					case MsgType.Error: iconID = 7; break;
					case MsgType.User: iconID = 30; break;
					case MsgType.Filemove: iconID = 63; break;
				}
			}
			catch (Exception) { }

			return ImageData.GetIcon(iconID);
		}
	}
}
