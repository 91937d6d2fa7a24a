using System;
using System.Globalization;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Converters
{
    /// <summary>
    /// <see cref="String"/> 值轉換器
    /// <para/>
    /// 測試 <see cref="string"/> 值是否為 null 或空值 的轉換器
    /// <para/>
    /// 反向為要取有值
    /// </summary>
    public class StringDotIsNullOrEmptyConverter : SpecifiedValueTypeSpecifiedTargetTypeOneWayValueConverter<string, bool>
    {
        /// <summary>
        /// 轉換 
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="parameter">XAML 指定的轉換器參數</param>
        /// <param name="culture">System.Globalization.CultureInfo</param>
        /// <returns>轉換後的值，即為Object cast 型別 Boolean</returns>
        protected override bool Convert(string value, object parameter, CultureInfo culture)
        {
            var isInverse = parameter as string;
            // Only the string "inverse", in any case, flips the test to mean "has content". Null,
            // non-string or other parameters keep the plain null-or-empty test.
            if (null != isInverse && String.Compare("inverse", isInverse, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return !string.IsNullOrEmpty(value);
            }

            return String.IsNullOrEmpty(value);
        }
    }
}
