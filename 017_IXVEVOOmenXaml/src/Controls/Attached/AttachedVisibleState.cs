/*
 * Declares one attached VisibleState property, read and written through VisibleStateBox, that
 * defaults to the VisibleStateBox.None instance.
 */
using System.Windows;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class AttachedVisibleState
    {
        public static readonly DependencyProperty VisibleStateProperty = DependencyProperty.RegisterAttached(nameof(VisibleState), typeof(VisibleState), typeof(AttachedVisibleState), new PropertyMetadata(VisibleStateBox.None));

        public static VisibleState GetVisibleState(DependencyObject dependencyObject)
        {
            // The stored object is converted by VisibleStateBox.FromObject, mirroring how the
            // other attached properties unbox their enums.
            return VisibleStateBox.FromObject(dependencyObject.GetValue(VisibleStateProperty));
        }

        public static void SetVisibleState(DependencyObject dependencyObject, VisibleState value)
        {
            dependencyObject.SetValue(VisibleStateProperty, VisibleStateBox.FromValue(in value));
        }
    }
}
