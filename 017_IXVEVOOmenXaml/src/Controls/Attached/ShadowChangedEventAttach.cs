/*
 * Registers a bubbling ShadowChanged routed event and exposes the add and remove methods that let
 * XAML and code attach handlers to any UIElement. The ShadowChanged methods forward to the
 * LocationChanged methods, which do the actual registration.
 */
using System.Windows;

namespace IXVEVO.Omen.Xaml.Controls.Attached
{
    public static class ShadowChangedEventAttach
    {
        public static readonly RoutedEvent ShadowChangedEvent = EventManager.RegisterRoutedEvent(
            "ShadowChanged",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(ShadowChangedEventAttach));


        // 添加附加事件处理程序
        public static void AddLocationChangedHandler(DependencyObject d,
            RoutedEventHandler handler)
        {
            // A handler passed with an object that is not a UIElement is silently ignored, both
            // when adding and when removing.
            if (d is UIElement element)
            {
                element.AddHandler(ShadowChangedEvent, handler);
            }
        }

        /// <summary>
        /// XAML finds attached event handlers through methods named after the event, so these
        /// ShadowChanged wrappers must keep these exact names.
        /// </summary>
        public static void AddShadowChangedHandler(DependencyObject d,
            RoutedEventHandler handler)
        {
            AddLocationChangedHandler(d, handler);
        }

        public static void RemoveShadowChangedHandler(DependencyObject d,
            RoutedEventHandler handler)
        {
            RemoveLocationChangedHandler(d, handler);
        }

        // 移除附加事件处理程序
        public static void RemoveLocationChangedHandler(DependencyObject d,
            RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.RemoveHandler(ShadowChangedEvent, handler);
            }
        }
    }
}
