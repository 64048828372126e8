using System.Collections.Generic;
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common;

/// <summary>
/// Extension form of CommonUIHelpers.FindVisualChildren, as callers write it
/// (element.FindVisualChildren&lt;TextBox&gt;()).
/// </summary>
public static class VisualChildrenExt
{
    /// <summary>
    /// Every descendant of type T in the visual tree, depth first; the element itself is not included.
    /// </summary>
    public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
    {
        return CommonUIHelpers.FindVisualChildren<T>(depObj);
    }
}
