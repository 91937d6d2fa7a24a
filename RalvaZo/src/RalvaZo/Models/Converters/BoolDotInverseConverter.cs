using System;
using System.Globalization;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Converters
{
    /// <summary>
    /// bool 反轉器 
    /// </summary>
    public class BoolDotInverseConverter : SpecifiedValueTypeSpecifiedTargetTypeOneWayValueConverter<bool, bool>
    {
        /// <summary>
        /// 轉換 bool 值
        /// </summary>
        /// <param name="value">來源值</param>
        /// <param name="parameter">XAML 內的 Paramters</param>
        /// <param name="culture">.NET CultureInfo</param>
        /// <returns>轉換後的值，即為Object cast 型別 Boolean</returns>
        protected override bool Convert(bool value, object parameter, CultureInfo culture) { return !value; }
    }
}
