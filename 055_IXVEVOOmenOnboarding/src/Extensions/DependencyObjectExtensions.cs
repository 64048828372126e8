/*
 * Enumerates an element's descendants through LogicalTreeHelper, depth first: each child is
 * yielded before its own children, and with isRecursive false only the direct children come back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXVEVO.Omen.Onboarding.Extensions
{
    internal static class DependencyObjectExtensions
    {
        internal static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject dependencyObjectRoot, bool isRecursive = true)
        {
            // OfType drops logical children that are not DependencyObjects, such as plain string
            // content.
            foreach (var child in LogicalTreeHelper.GetChildren(dependencyObjectRoot).OfType<DependencyObject>())
            {
                yield return child;

                if (isRecursive)
                {
                    foreach (var grandchild in child.GetVisualChildren(isRecursive))
                    {
                        yield return grandchild;
                    }
                }
            }
        }
    }
}
