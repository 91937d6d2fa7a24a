/*
 * Runs one value through a chain of converters passed as the XAML converter parameter. Each
 * converter's output becomes the next one's input, and only the final converter receives the
 * binding's target type. A parameter that is not enumerable raises an exception.
 */
using System;
using System.Globalization;
using System.Linq;
using RalvaZo.Models.Data;

namespace RalvaZo.Models.Converters
{
    /// <summary>
    /// 多值轉換器 <para/>
    /// 將一個值依特定的轉換器集合序列轉換，XAML 指定的轉換器參數需要為繼承自 <see cref="OneWayValueConverter"/> 的類別集合
    /// <para/>
    /// </summary>
    public class MultiOneWayValueConverter : OneWayValueConverter
    {
        /// <summary>
        /// 多重值轉換方法
        /// </summary>
        /// <param name="value">來源值</param>
        /// <param name="targetType">目的值型別</param>
        /// <param name="parameter">轉接器參數集合 : IEnumerable&lt;<see cref="OneWayValueConverter"/>></param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>轉換後的值</returns>
        /// <exception cref="Exception">XAML 轉換器參數集合型別錯誤會顯示</exception>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is System.Collections.IEnumerable converters)
            {
                // Cast throws if any element is not a OneWayValueConverter. ToArray lets the last
                // converter be found once, before the loop starts.
                var convs = converters.Cast<OneWayValueConverter>().ToArray();
                var lastConv = convs.LastOrDefault();
                foreach (var conv in convs)
                {
                    // Converters before the last get a null target type and a null parameter. The
                    // last one is matched by reference. With an empty collection, lastConv is null
                    // and the input comes back unchanged.
                    value = conv.Convert(value, lastConv == conv ? targetType : null, null, culture);
                }

                return value;
            }

            throw MsgCode.ModelNullError.TryGetException(
                MsgCode.TypeMismatch.GetMessage(parameter?.GetType()?.Name, "IEnumerable<OneWayValueConverter>"));
        }
    }
}
