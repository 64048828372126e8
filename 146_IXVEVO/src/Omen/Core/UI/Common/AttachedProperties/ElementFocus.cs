/*
 * Attached boolean that gives keyboard focus to its element whenever the value changes to true. It
 * defaults to false.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public static class ElementFocus
    {
        public static bool GetIsElementFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsElementFocusedProperty);
        }

        public static void SetIsElementFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsElementFocusedProperty, value);
        }

        private static void OnIsElementFocusedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // This is a direct cast, so attaching the property to a DependencyObject that is not a
            // UIElement throws InvalidCastException when the value changes.
            var uie = (UIElement)d;
            // The callback fires only on a change, so the flag must go back to false before a
            // later true can refocus.
            if ((bool)e.NewValue)
            {
                uie.Focus();
            }
        }

        public static readonly DependencyProperty IsElementFocusedProperty =
            DependencyProperty.RegisterAttached("IsElementFocused", typeof(bool), typeof(ElementFocus), new UIPropertyMetadata(false, OnIsElementFocusedPropertyChanged));
    }
}
