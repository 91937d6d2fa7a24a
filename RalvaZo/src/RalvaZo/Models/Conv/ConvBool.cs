using System;

namespace RalvaZo.Models.Conv
{
    /// <summary>
    /// 從 <see cref="bool?"/>、<see cref="int?"/> 的 Object 中解出傳統的 <see cref="bool"/>
    /// </summary>
    public sealed class ConvBool
    {
        /// <summary>
        /// 取傳統的<see cref="bool"/> 值
        /// </summary>
        /// <param name="value">轉換來源值</param>
        /// <param name="targetType">對應 XAML Target Type</param>
        /// <param name="parameter">XAML Parameter</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>取傳統的<see cref="bool"/> 值</returns>
        public bool Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A bool in value wins; a bool in parameter is only used when value is not a bool.
            var isTrue = (value as bool?) ?? (parameter as bool?);

            // With no bool on either side, an int decides: nonzero is true, so 2 gives true and 0
            // gives false. Null or any other type ends as false.
            if (null == isTrue) { return 0 != ((value as int?) ?? (parameter as int?) ?? 0); }

            return isTrue.GetValueOrDefault();
        }

        /// <summary>
        /// 取傳統的<see cref="bool"/> 值
        /// </summary>
        /// <param name="value">轉換來源值</param>
        /// <param name="targetType">對應 XAML Target Type</param>
        /// <param name="parameter">XAML Parameter</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>取傳統的<see cref="bool"/> 值</returns>
        public bool ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
