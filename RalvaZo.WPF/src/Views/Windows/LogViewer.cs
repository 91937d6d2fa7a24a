/*
 * Plain 800 by 450 window titled "Log" whose only content is a LineViewer, exposed through the
 * LineViewer property.
 */
using RalvaZo.WPF.Views.UserControls;
using System.Windows;

namespace RalvaZo.WPF.Views.Windows
{
    public class LogViewer : Window
    {
        public LineViewer LineViewer { get; } = new LineViewer();
        public LogViewer()
        {
            Title = "Log";
            Width = 800;
            Height = 450;
            BorderThickness = new Thickness(0);
            AddChild(LineViewer);
        }
    }
}
