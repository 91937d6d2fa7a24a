/*
 * Defines attached properties for WPF elements. IsMouseOver is a plain settable bool. TextRegex
 * restricts what a TextBox or PasswordBox may contain: setting a pattern hooks the control's
 * change event, and every edit is checked against that pattern. An edit that fails is rolled back
 * to the last matching text, which is kept per control in the private OldValue attached property.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalvaZo.WPF.ViewModels.Properties {
    public class UIElementProperties : UIElement {
        /// <summary>
        /// Register IsMouseOverProperty as an AttachedProperty.
        /// </summary>
        public static readonly DependencyProperty IsMouseOverProperty =
            DependencyProperty.RegisterAttached("IsMouseOver", typeof(bool), typeof(UIElementProperties));
        /// <summary>
        /// Set value for IsMouseOverProperty. 
        /// </summary>
        public static void SetIsMouseOver(UIElement element, bool value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            element.SetValue(IsMouseOverProperty, value);
        }
        /// <summary>
        /// Get value for IsMouseOverProperty. 
        /// </summary>
        public static bool GetIsMouseOver(UIElement element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }
            return (bool)element.GetValue(IsMouseOverProperty);
        }


        //----------------------------------------------------------------------------------------
        //TextRegex
        //----------------------------------------------------------------------------------------

        /// <summary>
        /// Register OldValueProperty as an AttachedProperty.
        /// </summary>
        private static readonly DependencyProperty OldValueProperty =
            DependencyProperty.RegisterAttached("OldValue", typeof(object), typeof(UIElementProperties));
        /// <summary>
        /// Set value for OldValueProperty.
        /// </summary>
        private static void SetOldValue(UIElement element, object value) {
            element.SetValue(OldValueProperty, value);
        }
        /// <summary>
        /// Get value for OldValueProperty.
        /// </summary>
        private static object GetOldValue(UIElement element) {
            return element.GetValue(OldValueProperty);
        }

        /// <summary>
        /// Registration of TextRegexProperty to intercept the OnTextRegexChangedCallback method. 
        /// </summary>
        public static readonly DependencyProperty TextRegexProperty =
            DependencyProperty.RegisterAttached("TextRegex", typeof(string), typeof(UIElementProperties),
            new PropertyMetadata(null, OnTextRegexChangedCallback));

        private static void OnTextRegexTextBoxTextChanged(object sender, TextChangedEventArgs e) {
            var tb = (TextBox)sender;
            // The handler may still run once after the pattern is cleared, so an empty pattern
            // simply lets the edit through.
            string reg = GetTextRegex(tb);
            if (string.IsNullOrEmpty(reg)) { return; }
            string old = (string)GetOldValue(tb);
            // The new text is stored before it is checked, so the next change compares against it
            // even if it is rejected.
            SetOldValue(tb, tb.Text);
            if (string.IsNullOrEmpty(tb.Text)) { return; }
            // Regex.IsMatch succeeds on a match anywhere in the text, so a pattern must be
            // anchored to constrain the whole text.
            if (System.Text.RegularExpressions.Regex.IsMatch(tb.Text, reg)) { return; }
            if (!string.IsNullOrEmpty(old) && System.Text.RegularExpressions.Regex.IsMatch(old, reg)) {
                // With pattern ^\d*$ and old text "12", typing "12a" fails and restores "12". That
                // assignment fires TextChanged again: OldValue becomes "12a", then "12" matches,
                // and OldValue ends up back at "12".
                tb.Text = old; return;
            } tb.Text = string.Empty; return;
        }
        /// <summary>
        /// Works the same way as the TextBox handler, but on Password and the PasswordChanged
        /// event.
        /// </summary>
        private static void OnTextRegexPasswordBoxPasswordChanged(object sender, RoutedEventArgs e) {
            var tb = (PasswordBox)sender;
            string reg = GetTextRegex(tb);
            if (string.IsNullOrEmpty(reg)) { return; }
            string old = (string)GetOldValue(tb);
            SetOldValue(tb, tb.Password);
            if (string.IsNullOrEmpty(tb.Password)) { return; }
            if (System.Text.RegularExpressions.Regex.IsMatch(tb.Password, reg)) { return; }
            if (!string.IsNullOrEmpty(old) && System.Text.RegularExpressions.Regex.IsMatch(old, reg)) {
                tb.Password = old; return;
            } tb.Password = string.Empty; return;
        }
        /// <summary>
        /// The method to intercept the change of TextRegexProperty. 
        /// </summary>
        private static void OnTextRegexChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var tb = d as TextBox;
            if (tb != null) {
                // Detaching first keeps the handler from being added twice when one non-empty
                // pattern replaces another.
                tb.TextChanged -= OnTextRegexTextBoxTextChanged;
                if (string.IsNullOrEmpty((string)e.NewValue)) {
                    // Clearing the pattern stops validation and forgets the remembered text.
                    SetOldValue(tb, null);
                } else {
                    tb.TextChanged += OnTextRegexTextBoxTextChanged;
                    // The current text becomes the fallback, even if it does not match the new
                    // pattern.
                    SetOldValue(tb, tb.Text);
                }
            }
            var pb = d as PasswordBox;
            if (pb != null) {
                pb.PasswordChanged -= OnTextRegexPasswordBoxPasswordChanged;
                if (string.IsNullOrEmpty((string)e.NewValue)) {
                    SetOldValue(pb, null);
                } else {
                    pb.PasswordChanged += OnTextRegexPasswordBoxPasswordChanged;
                    SetOldValue(pb, pb.Password);
                }
            }
        }
        /// <summary>
        /// Set value for TextRegexProperty. 
        /// </summary>
        public static void SetTextRegex(UIElement element, string value) {
            element.SetValue(TextRegexProperty, value);
        }
        /// <summary>
        /// Get value for TextRegexProperty. 
        /// </summary>
        public static string GetTextRegex(UIElement element) {
            return (string)element.GetValue(TextRegexProperty);
        }

    }
}
