/*
 * Finds tutorial target elements by following named ContentControl hosts down from the main
 * window. GetTabElement uses that walk to reach the tab menu and then the container of one tab,
 * and WaitForElement can wrap any such lookup to retry it until the element is visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.Core.UI.Common.Tutorials
{
    public static class TargetingHelper
    {
        public static FrameworkElement WaitForElement(this Dispatcher dispatcher, Func<FrameworkElement> elementGetter, int timeoutMS = 5000)
        {
            // Retries every 150 ms, so the default 5000 allows 34 tries, and a timeout of zero or
            // less returns null without calling the getter.
            for (int i = 0; i < timeoutMS; i += 150)
            {
                var element = elementGetter.Invoke();

                if (element != null && element.IsVisible)
                {
                    return element;
                }

                System.Threading.Thread.Sleep(150);
                // Waiting for the dispatcher to reach ContextIdle lets pending layout and
                // rendering run, so a newly shown element can be found on the next try.
                dispatcher.Invoke(() => { }, DispatcherPriority.ContextIdle);
            }

            return null;
        }

        public static FrameworkElement FindNameUnderContentControls(params string[] names)
        {
            FrameworkElement parent = Application.Current.MainWindow;

            // Each name but the last must be a ContentControl whose Content becomes the next
            // scope, and the final name is looked up in that last scope, so at least one name is
            // required.
            for (int i = 0; i < names.Length - 1; i++)
            {
                var contentControl = parent?.FindName(names[i]) as ContentControl;  // ! NEVER use FindChild!

                if (contentControl == null)
                {
                    return null;
                }

                parent = contentControl.Content as FrameworkElement;
            }

            return parent?.FindName(names[names.Length - 1]) as FrameworkElement;
        }

        public static FrameworkElement GetTabElement(string tabName)
        {
            ItemsControl tabMenu = FindNameUnderContentControls("TabMenu", "MenuCollection") as ItemsControl;

            if (tabMenu == null)
            {
                return null;
            }

            var tabItem = tabMenu.Items?.OfType<IMenuItem>()?.Where(item => item.MenuData == tabName).SingleOrDefault();

            if (tabItem == null)
            {
                return null;
            }

            return tabMenu.ItemContainerGenerator?.ContainerFromItem(tabItem) as FrameworkElement;
        }
    }
}
