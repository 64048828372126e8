/*
 * Declares an inheritable attached HighContrast flag with plain boolean get and set wrappers.
 */
using System.Windows;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class SystemParameterProperties
    {
        // 定义附加属性的依赖项
        public static readonly DependencyProperty HighContrastProperty =
            DependencyProperty.RegisterAttached("HighContrast", typeof(bool), typeof(SystemParameterProperties),
                new FrameworkPropertyMetadata() { Inherits = true});

        // 获取附加属性
        public static bool GetHighContrast(DependencyObject obj)
        {
            return (bool)obj.GetValue(HighContrastProperty);
        }

        // 设置附加属性
        public static void SetHighContrast(DependencyObject obj, bool value)
        {
            obj.SetValue(HighContrastProperty, value);
        }
    }
}
