/*
 * One-way WPF value converter, shared through the static Instance, that turns a bound icon index
 * into a BitmapSource from ImageData. ConvertBack is not supported.
 */
using RalvaZo.Models.Data;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarneNo.Models.Data {
  public class IconConverter : IValueConverter {
    // Fields

    public static readonly IconConverter Instance;

    // Constructors

    static IconConverter() { Instance = new IconConverter(); }
    private IconConverter() { }

    // Functions

    public object Convert(object ii, Type targetType, object parameter, CultureInfo culture) {
      // When the bound value's index is not valid, UseIf substitutes the index taken from the
      // converter parameter.
      return ImageData.GetIcon(ii.ConvertToIndex().UseIf(x => parameter.ConvertToIndex(), x => !x.IsValid));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotSupportedException();
    }
  }
}
