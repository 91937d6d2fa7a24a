using System;
using System.Windows;

namespace RalvaZo.WPF.Models.Data
{
    public static class StyleExt
    {
        private static ResourceDictionary rStyles;

        /// <summary>
        /// Loaded once, on first use.
        /// </summary>
        private static ResourceDictionary Styles
            => rStyles ?? (rStyles = (ResourceDictionary)Application.LoadComponent(new Uri("/RalvaZo.WPF;component/src/Views/Styles/Controls.xaml", UriKind.Relative)));

        /// <summary>
        /// Sets the library's style for the element's type, or for its nearest base type that has one.
        /// An element whose types have none keeps its style.
        /// </summary>
        public static void LoadStyle(this FrameworkElement fe)
        {
            for (var type = fe.GetType(); null != type; type = type.BaseType)
            {
                if (Styles[type] is Style style)
                {
                    fe.Style = style;
                    return;
                }
            }
        }
    }
}
