/*
 * Connects a RelayCommand to a RoutedCommand on an element by adding a CommandBinding. Its
 * CanExecute and Executed handlers pass the routed parameter to the relay command and mark the
 * event handled, which stops it from reaching bindings further up the tree.
 */
using System.Windows;
using System.Windows.Input;

namespace RalvaZo.WPF.Models.Data
{
    public static class RelayCommandEx
    {
        /// <summary>
        /// Binds a RelayCommand to an routed command like shortcuts.
        /// </summary>
        /// <param name="relayCmd"></param>
        /// <param name="uiElement"></param>
        /// <param name="routedCmd"></param>
        public static void BindTo(this RelayCommand relayCmd, UIElement uiElement, RoutedCommand routedCmd)
        {
            var cmdBinding = new CommandBinding(routedCmd);
            cmdBinding.CanExecute += (sender, e) =>
            {
                e.CanExecute = relayCmd.CanExecute(e.Parameter);
                e.Handled = true;
            };

            cmdBinding.Executed += (sender, e) =>
            {
                relayCmd.Execute(e.Parameter);
                e.Handled = true;
            };

            // Each call adds a new binding, so calling this twice for the same pair adds a
            // duplicate.
            uiElement.CommandBindings.Add(cmdBinding);
        }
    }
}
