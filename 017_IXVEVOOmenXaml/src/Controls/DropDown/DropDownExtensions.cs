/*
 * Registers an attached boolean IsMultiple property that any WPF DependencyObject can carry, with
 * a false default and static accessors that convert through BooleanBox.
 */
using System.Windows;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Controls.DropDown
{
    public static class DropDownExtensions
    {
        /// <summary>
        /// WPF resolves the XAML form DropDownExtensions.IsMultiple through the Get and Set
        /// accessors below.
        /// </summary>
        public static readonly DependencyProperty IsMultipleProperty = DependencyProperty.RegisterAttached("IsMultiple", typeof(bool), typeof(DropDownExtensions), new PropertyMetadata(BooleanBox.False));
        public static bool GetIsMultiple(DependencyObject dependencyObject) => BooleanBox.FromObject(dependencyObject.GetValue(IsMultipleProperty));
        public static void SetIsMultiple(DependencyObject dependencyObject, bool value) => dependencyObject.SetValue(IsMultipleProperty, BooleanBox.FromValue(value));
    }
}
