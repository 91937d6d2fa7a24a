/*
 * Turns desktop item state into colors for WPF bindings. The two item converters read a
 * DesktopItemState and pick one of several alpha levels of the same light blue. The levels run
 * from selected-and-hovered (strongest) through selected, hovered and copy down to plain. One of
 * them returns SolidColorBrush objects and the other returns raw Color values. The text converter
 * maps a bool to blue or transparent. Each ConvertBack returns false, so no state is ever rebuilt
 * from a color.
 */
using GarneNo.Models.Data;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace GarneNo.ViewModels.Data.Desktop
{
	public class ItemBorderBrushConverter : IValueConverter
	{
		public object Convert(object s, Type targetType, object parameter, CultureInfo culture)
		{
			// The order of checks sets the priority: selection outranks hover and hover outranks
			// IsACopy, so a hovered copy that is not selected shows Color3 (alpha 0x70), not
			// Color2.
			var state = s as DesktopItemState;

			if (state.IsSelected)
			{
				if (state.IsMouseOver) return Color5;
				return Color4;
			}

			if (state.IsMouseOver) return Color3;
			if (state.IsACopy) return Color2;
			return Color0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return false;
		}

		/// <summary>
		/// Only the RGB of this color is used; each brush below rebuilds it with its own alpha,
		/// from 0x00 (fully transparent) up to 0xB0.
		/// </summary>
		static readonly Color BorderBrushColor = Color.FromArgb(0xFF, 0xC0, 0xE0, 0xF4);

		/// <summary>
		/// The brushes are static, so all uses of this converter share the same instances.
		/// </summary>
		static readonly SolidColorBrush Color0 = new SolidColorBrush(Color.FromArgb(0x00, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
		static readonly SolidColorBrush Color1 = new SolidColorBrush(Color.FromArgb(0x30, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
		static readonly SolidColorBrush Color2 = new SolidColorBrush(Color.FromArgb(0x50, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
		static readonly SolidColorBrush Color3 = new SolidColorBrush(Color.FromArgb(0x70, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
		static readonly SolidColorBrush Color4 = new SolidColorBrush(Color.FromArgb(0x90, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
		static readonly SolidColorBrush Color5 = new SolidColorBrush(Color.FromArgb(0xB0, BorderBrushColor.R, BorderBrushColor.G, BorderBrushColor.B));
	}

	public class ItemBorderBgConverter : IValueConverter
	{
		public object Convert(object s, Type targetType, object parameter, CultureInfo culture)
		{
			// Same priority as ItemBorderBrushConverter, but it returns Color structs and each
			// level is fainter; selected without hover gives alpha 0x70 here against 0x90 for the
			// border.
			var state = s as DesktopItemState;

			if (state.IsSelected)
			{
				if (state.IsMouseOver) return Color5;
				return Color4;
			}

			if (state.IsMouseOver) return Color3;
			if (state.IsACopy) return Color2;
			return Color0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return false;
		}

		static readonly Color BorderBgColor = Color.FromArgb(0xFF, 0xC0, 0xE0, 0xF4);

		static readonly Color Color0 = Color.FromArgb(0x00, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
		static readonly Color Color1 = Color.FromArgb(0x10, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
		static readonly Color Color2 = Color.FromArgb(0x30, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
		static readonly Color Color3 = Color.FromArgb(0x50, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
		static readonly Color Color4 = Color.FromArgb(0x70, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
		static readonly Color Color5 = Color.FromArgb(0x90, BorderBgColor.R, BorderBgColor.G, BorderBgColor.B);
	}

	public class ItemTextBgConverter : IValueConverter
	{
		public readonly Color BgSelected = Colors.Blue;
		public readonly Color BgUnselected = Colors.Transparent;

		public object Convert(object isSelected, Type targetType, object parameter, CultureInfo culture)
		{
			// The bound value must be a bool; null or any other type throws when unboxed.
			return (bool)isSelected ? BgSelected : BgUnselected;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return false;
		}
	}
}
