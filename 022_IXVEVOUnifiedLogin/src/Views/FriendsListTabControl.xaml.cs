/*
 * Hosts the friends tab content and buttons that open context menus. The constructor registers the
 * content area as a Prism region with the shared region manager, first removing any region already
 * holding that name. Clicking a button, or pressing Space or Enter on it, opens its menu with the
 * button's data. If menus are set to drop right-aligned, opening one turns that setting off for
 * the whole process.
 */
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Regions;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsListTabControl.xaml
    /// </summary>
    public partial class FriendsListTabControl : UserControl
    {
        public FriendsListTabControl()
        {
            InitializeComponent();
            var regionManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionManager>();
            // Any region of the same name, such as one left by an earlier instance of this
            // control, is removed so this instance's content area can take the name.
            if (regionManager.Regions.Any(r => r.Name == "FriendsTabListContent"))
            {
                regionManager.Regions.Remove("FriendsTabListContent");
            }
            RegionManager.SetRegionName(FriendsTabListContent, "FriendsTabListContent");
            RegionManager.SetRegionManager(FriendsTabListContent, regionManager);
        }

        private void OpenButtonContextMenu(Button b)
        {
            if (b?.ContextMenu != null)
            {
                // A menu opened by setting IsOpen may have no DataContext of its own, so it is
                // bound to the button's; a DataContext already set is kept.
                if (b.ContextMenu.DataContext == null)
                {
                    b.ContextMenu.SetBinding(FrameworkElement.DataContextProperty, new System.Windows.Data.Binding { Source = b.DataContext });
                }
                b.ContextMenu.IsOpen = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenButtonContextMenu(sender as Button);
        }

        private void Button_KeyUp(object sender, KeyEventArgs e)
        {
            // Space and Return give keyboard users the same path as a click; other keys are
            // ignored.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                OpenButtonContextMenu(sender as Button);
            }
        }
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (SystemParameters.MenuDropAlignment)
            {
                if (sender is ContextMenu c)
                {
                    // The private static field behind MenuDropAlignment is set to false by
                    // reflection, which changes the setting for the whole process. If the field is
                    // not found, the null-conditional call does nothing.
                    typeof(SystemParameters).GetField("_menuDropAlignment",
                        BindingFlags.NonPublic | BindingFlags.Static)
                        ?.SetValue(null, false);
                    // Moving the offset out and back makes the open popup recompute its placement
                    // with the new alignment, leaving the final offset unchanged.
                    c.HorizontalOffset += 1;
                    c.HorizontalOffset -= 1;
                }
            }
        }
    }
}
