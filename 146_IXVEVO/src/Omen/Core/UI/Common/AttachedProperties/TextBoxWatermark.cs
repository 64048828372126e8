/*
 * Attached property holding watermark content of any type on any element. It defaults to null and
 * has no callback.
 */
using System.Windows;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public class TextBoxWatermark
    {
        /// <summary>
        /// The field is named TagProperty, but it is registered as "Text", which matches the
        /// GetText and SetText accessors used by XAML.
        /// </summary>
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.RegisterAttached("Text", typeof(object), typeof(TextBoxWatermark), new FrameworkPropertyMetadata(null));

        public static object GetText(DependencyObject dependencyObject) => dependencyObject.GetValue(TagProperty);

        public static void SetText(DependencyObject dependencyObject, object value)
        {
            dependencyObject.SetValue(TagProperty, value);
        }
    }
}
