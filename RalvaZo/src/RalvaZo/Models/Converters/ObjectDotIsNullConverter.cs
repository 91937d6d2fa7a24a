using RalvaZo.Models.Data;
using System.Globalization;

namespace RalvaZo.Models.Converters
{
    /// <summary>
    /// Object 值是否為 null 的轉換器
    /// </summary>
    public class ObjectDotIsNullConverter : SpecifiedTargetTypeOneWayValueConverter<bool>
    {
        /// <summary>
        /// 測試 <see cref="object"/> 值是否為 null 轉換
        /// </summary>
        /// <param name="value">Object 值</param>
        /// <param name="parameter">XAML Parameter</param>
        /// <param name="culture">System.Globalization.CultureInfo</param>
        /// <returns>轉換後的值，即為Object cast 型別 Boolean</returns>
        protected override bool Convert(object value, object parameter, CultureInfo culture) { return null == value; }
    }
}
