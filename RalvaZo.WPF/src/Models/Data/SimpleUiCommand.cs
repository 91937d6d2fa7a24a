/*
 * Builds a routed UI command with display text and one key gesture. A bare letter or digit key
 * gets a private gesture that matches only when no modifier is held, because WPF's KeyGesture does
 * not accept such keys without a modifier.
 */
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
            // Example: ("Save", None, Key.S) takes the custom branch, while ("Save", Control,
            // Key.S) or Key.F5 alone use KeyGesture.
            if (modifiers == ModifierKeys.None
                && ((key >= Key.A && key <= Key.Z) || (key >= Key.D0 && key <= Key.D9)))
                this.InputGestures.Add(new UnmodifiedKeyGesture(key));
            else
                this.InputGestures.Add(new KeyGesture(key, modifiers));
        }
        public SimpleUiCommand(string text, Key key)
            : this(text, ModifierKeys.None, key)
        {
        }
        /// <summary>
        /// Key.None is neither a letter nor a digit, so this path goes through the KeyGesture
        /// branch.
        /// </summary>
        public SimpleUiCommand(string text)
            : this(text, Key.None)
        {
        }

        private sealed class UnmodifiedKeyGesture : InputGesture
        {
            private readonly Key _key;

            public UnmodifiedKeyGesture(Key key)
            {
                _key = key;
            }

            public override bool Matches(object targetElement, InputEventArgs inputEventArgs)
            {
                var args = inputEventArgs as KeyEventArgs;
                // Reading the modifiers from the keyboard device means Shift+S or Ctrl+S never
                // triggers a command bound to plain S.
                return args != null && args.Key == _key
                    && args.KeyboardDevice.Modifiers == ModifierKeys.None;
            }
        }
    }
}
