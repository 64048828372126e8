/*
 * Searches up the visual tree from an element for an ancestor with a given name and type.
 */
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class ViewFinder
    {
        public static T FindParent<T>(DependencyObject child, string parentName)
       where T : DependencyObject
        {
            if (child == null)
            {
                return null;
            }

            T parent = null;

            var selfParent = VisualTreeHelper.GetParent(child);

            // The child itself is never checked. The walk ends at the first ancestor that is not a
            // FrameworkElement, and an ancestor with the right name but the wrong type is passed
            // over.
            do
            {
                if (!(selfParent is FrameworkElement frameworkElement))
                {
                    break;
                }

                if (frameworkElement.Name == parentName
                    && selfParent is T returnValue)
                {
                    parent = returnValue;
                    break;
                }
                selfParent = VisualTreeHelper.GetParent(selfParent);

            } while (selfParent != null);

            return parent;
        }
    }
}
