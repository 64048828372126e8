/*
 * Extension methods that walk up from an element to find an ancestor. TryFindParent climbs through
 * GetParentObject, which prefers content and logical parents and falls back to the visual tree.
 * GetVisualParent follows only visual parents. Both skip the starting element and return null when
 * nothing matches. IsInRootWindow compares the nearest visual Window with the application's main
 * window.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common;

public static class VisualTreeHelperExt
{
    public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
    {
        var parentObject = GetParentObject(child);

        if (parentObject == null) return null;

        if (parentObject is T parent) return parent;

        return TryFindParent<T>(parentObject);
    }

    public static DependencyObject GetParentObject(this DependencyObject child)
    {
        if (child == null) return null;

        // A ContentElement is not a Visual, so it is resolved here through content and logical
        // parents instead of VisualTreeHelper.
        if (child is ContentElement contentElement)
        {
            var parent = ContentOperations.GetParent(contentElement);

            if (parent != null) return parent;
            return contentElement is FrameworkContentElement fce ? fce.Parent : null;
        }

        if (child is FrameworkElement frameworkElement)
        {
            var parent = frameworkElement.Parent;

            // A FrameworkElement without a logical parent falls through to its visual parent.
            if (parent != null) return parent;
        }

        return VisualTreeHelper.GetParent(child);
    }

    public static T GetVisualParent<T>(this DependencyObject child)
        where T : DependencyObject
    {
        var parent = VisualTreeHelper.GetParent(child);

        if (parent == null) return null;

        if (parent is T asT) return asT;

        return GetVisualParent<T>(parent);
    }

    public static bool IsInRootWindow(this DependencyObject obj)
    {
        return obj.GetVisualParent<Window>() == Application.Current.MainWindow;
    }
}
