using System.Windows.Media;

namespace RalvaZo.WPF.Models.Media
{
    /// <summary>
    /// Frozen brushes, so they can be shared across threads.
    /// </summary>
    public static class Brushes
    {
        public static readonly SolidColorBrush BrushFFF0F0F0 = Frozen(Color.FromArgb(0xFF, 0xF0, 0xF0, 0xF0));

        private static SolidColorBrush Frozen(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
