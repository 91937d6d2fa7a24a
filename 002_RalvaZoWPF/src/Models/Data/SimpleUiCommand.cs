using System.Windows.Input;

namespace RalvaZo.WPF.Models.Data
{
    /// <summary>
    /// Routed UI command with display text and exactly one key gesture, added at construction.
    /// </summary>
    public class SimpleUiCommand : RoutedUICommand
    {
        public SimpleUiCommand(string text, ModifierKeys modifiers, Key key)
        {
            Text = text;
            this.InputGestures.Add(new KeyGesture(key, modifiers));
        }
        public SimpleUiCommand(string text, Key key)
            : this(text, ModifierKeys.None, key)
        {
        }
        public SimpleUiCommand(string text)
            : this(text, Key.None)
        {
        }
    }
}
