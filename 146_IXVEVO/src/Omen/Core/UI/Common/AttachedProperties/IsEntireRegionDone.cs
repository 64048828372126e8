/*
 * Attached nullable bool on UIElements that defaults to null, so unset can be told apart from
 * explicit true or false. It has no callback, so setting it does nothing else.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public class IsEntireRegionDone
    {
        public static readonly DependencyProperty IsDoneProperty =
            DependencyProperty.RegisterAttached("IsDone", typeof(bool?), typeof(IsEntireRegionDone), new FrameworkPropertyMetadata(null));

        public static bool? GetIsDone(UIElement element) =>
            (bool?)element.GetValue(IsDoneProperty);

        public static void SetIsDone(UIElement element, bool? value) =>
            element.SetValue(IsDoneProperty, value);
    }
}
