/*
 * Attached IsFocused flag that focuses its element each time the value changes to true. It
 * defaults to false.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.Behaviors
{
    public static class SetFocusBehavior
    {
        public static bool GetIsFocused(DependencyObject ctrl)
        {
            return (bool)ctrl.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject ctrl, bool value)
        {
            ctrl.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // A target that is not a UIElement throws InvalidCastException here.
            var uie = (UIElement)d;
            // WPF calls this only on real changes, so a binding must reset the flag to false
            // before setting true again to refocus.
            if ((bool)e.NewValue)
            {
                uie.Focus();
            }
        }

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(SetFocusBehavior), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));
    }
}
