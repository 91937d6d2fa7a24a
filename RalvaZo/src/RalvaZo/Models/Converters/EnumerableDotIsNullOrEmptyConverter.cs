using RalvaZo.Models.Data;
using System;
using System.Collections;
using System.Globalization;

namespace RalvaZo.Models.Converters
{
    /// <summary>
    /// <see cref="IEnumerable"/> 值轉換器
    /// </summary>
    public class EnumerableDotIsNullOrEmptyConverter : SpecifiedValueTypeSpecifiedTargetTypeOneWayValueConverter<IEnumerable, Boolean>
    {
        /// <summary>
        /// 轉換 <see cref="IEnumerable"/> 是否為空或不存在
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="parameter">XAML 指定的轉換器參數</param>
        /// <param name="culture">.NET Culture</param>
        /// <returns>是否<see cref="IEnumerable"/> 為空或不存在</returns>
        protected override bool Convert(IEnumerable value, object parameter, CultureInfo culture) { return value.IsNullOrEmpty(); }
    }
}
