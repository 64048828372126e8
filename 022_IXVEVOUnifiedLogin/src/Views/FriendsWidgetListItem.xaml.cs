/*
 * Code-behind for one friend row in the friends widget, handling its hover look, its overflow
 * context menu and its loading spinners. A mouse press on the overflow image looks up the row's
 * named parts, stores them in fields, paints the pressed state and opens the menu scaled to the
 * main window's zoom. ContextMenuClosed later uses those fields to restore the image and, if the
 * pointer has left the row, clears the backgrounds and hides hover-only buttons. The mouse move
 * and leave handlers set a static focus flag on FriendsWidgetListItemViewModel that all rows
 * share.
 */
using CommonServiceLocator;
using IXVEVO.UnifiedLogin.Properties;
using IXVEVO.UnifiedLogin.Utilities;
using IXVEVO.UnifiedLogin.ViewModels;
using Prism.Events;
using Prism.Regions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsWidgetListItem.xaml
    /// </summary>
    public partial class FriendsWidgetListItem : UserControl
    {
        private Image overflowImage;
        private Grid topGrid;
        private Grid buttonRowGrid;
        private Grid overflowGrid;
        private Grid secondaryButtonGrid;
        /// <summary>
        /// Set to true only for the span of the synchronous open call in OverflowMenu_MouseDown;
        /// FriendsIconControl_MouseLeave skips its reset while it is true.
        /// </summary>
        private bool IsContextMenuOpened;

        public FriendsWidgetListItem()
        {
            InitializeComponent();
        }

        private void OverflowMenu_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // sender is the overflow image that carries the handler, and its ContextMenu is the
            // one that opens below it.
            Image newOverflowImage = sender as Image;
            var cm = newOverflowImage.ContextMenu;

            // The parts are kept in fields because ContextMenuClosed reuses them to undo the
            // pressed look.
            overflowImage = (Image)this.FindName("OverflowMenuImageContext");
            overflowGrid = (Grid)this.FindName("OverflowMenuGrid");
            buttonRowGrid = (Grid)this.FindName("ButtonRow");
            secondaryButtonGrid = (Grid)this.FindName("SecondaryButtonGrid");
            topGrid = (Grid)this.FindName("MenuItemTopGrid");

            overflowImage.Source = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-overflow-menu-pressed.png"));
            // The resource's string form is parsed by BrushConverter, so the resource must turn
            // into valid colour text such as #AARRGGBB.
            topGrid.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(Application.Current.FindResource("FriendsWidget_List_Item_BG_Hover_Color").ToString());
            newOverflowImage.ContextMenu.IsEnabled = true;
            newOverflowImage.ContextMenu.Placement = PlacementMode.Bottom;
            cm.PlacementTarget = newOverflowImage;

            // Adjusts context menu based on Application zoom
            var mainWindow = Application.Current.MainWindow;
            // WindowScale is read by reflection through GetPropertyValue, and only when the main
            // window's runtime type is named MainWindowV2.
            if (mainWindow != null && mainWindow.GetType().Name.Equals("MainWindowV2"))
            {

                double currentAppWindowScale = (double)GetPropertyValue(mainWindow, "WindowScale");
                // A scale of 1.25 gives ScaleTransform(1.25, 1.25), which enlarges the menu by a
                // quarter in both directions; a zero or negative scale leaves the menu unscaled.
                if (currentAppWindowScale > 0)
                {
                    cm.RenderTransform = new ScaleTransform(currentAppWindowScale, currentAppWindowScale);
                }
            }

            IsContextMenuOpened = true;
            cm.IsOpen = true;
            // Marking the press handled stops it from bubbling up to parent elements.
            e.Handled = true;
            IsContextMenuOpened = false;
        }

        private void ContextMenuClosed(object sender, RoutedEventArgs e)
        {
            // Reset the bool tracking that the context menu is open
            ViewModels.FriendsWidgetListItemViewModel.IsOpenContextMenu = false;

            // Puts back the default overflow icon in place of the pressed one set by
            // OverflowMenu_MouseDown.
            overflowImage.Source = new BitmapImage(new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/friends-widget-overflow-menu-default.png"));

            // The backgrounds are cleared only once the pointer has left the row; otherwise the
            // row keeps its hover look.
            if (!topGrid.IsMouseOver){
                topGrid.Background = new SolidColorBrush(Colors.Transparent);
                buttonRowGrid.Background = new SolidColorBrush(Colors.Transparent);

                // Add logic to hide any buttons that are hidden on default and only show when mouse is hovering over list item
                if (SecondaryButtonHoverTextBlock.Text.Equals(Properties.Resources.FriendsStartOasisParty) ||
                    (StatusText.Text != null && StatusText.Text.Equals(Properties.Resources.FriendsStatusOffline)))
                {
                    overflowGrid.Visibility = Visibility.Hidden;
                    secondaryButtonGrid.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Walks a dot-separated path of public properties: for "A.B" it reads property A of obj
        /// and then property B of that result. It returns null as soon as a value on the path is
        /// null or a name matches no property.
        /// </summary>
        private object GetPropertyValue(object obj, string name)
        {
            foreach (string part in name.Split('.'))
            {
                if (obj == null)
                {
                    return null;
                }

                var newVar = obj.GetType().GetProperty(part);
                if (newVar == null)
                {
                    return null;
                }

                obj = newVar.GetValue(obj, null);
            }

            return obj;
        }

        private void FriendsIconControl_Loaded(object sender, RoutedEventArgs e)
        {
            // assigning source and Repeat behavior to Image when it is Loaded
            AnimationBehavior.SetSourceUri(LoadingSpinnerImage, new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/OCCloader.gif"));
            AnimationBehavior.SetRepeatBehavior(LoadingSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);

            AnimationBehavior.SetSourceUri(ProcessSpinnerImage, new Uri("pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/OCCloader.gif"));
            AnimationBehavior.SetRepeatBehavior(ProcessSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }

        /// <summary>
        /// The flag is static, so it is shared by every row and does not track this row alone.
        /// </summary>
        private void MenuItemTopGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Set the bool tracking that the mouse is focused in the list item
            ViewModels.FriendsWidgetListItemViewModel.IsMenuItemTopGridFocus = true;
        }

        private void FriendsIconControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This way we only update when the mouse is leaving the target control's area
            if (this.IsMouseOver == false && !this.IsContextMenuOpened)
            {
                // Set the bool tracking that the mouse is NOT focused in the list item
                ViewModels.FriendsWidgetListItemViewModel.IsMenuItemTopGridFocus = false;

                // Acts only when a row raised the event itself; the parts are then looked up on
                // that row and stored in the fields, as in OverflowMenu_MouseDown.
                if (sender is FriendsWidgetListItem)
                {
                    FriendsWidgetListItem parent = sender as FriendsWidgetListItem;

                    overflowImage = (Image)parent.FindName("OverflowMenuImageContext");
                    overflowGrid = (Grid)parent.FindName("OverflowMenuGrid");
                    buttonRowGrid = (Grid)parent.FindName("ButtonRow");
                    secondaryButtonGrid = (Grid)parent.FindName("SecondaryButtonGrid");
                    topGrid = (Grid)parent.FindName("MenuItemTopGrid");

                    // Each background is reset only if FindName found that part.
                    if(topGrid != null)
                    {
                        topGrid.Background = new SolidColorBrush(Colors.Transparent);
                    }
                    if(buttonRowGrid != null)
                    {
                        buttonRowGrid.Background = new SolidColorBrush(Colors.Transparent);
                    }

                    // Add logic to hide any buttons that are hidden on default and only show when mouse is hovering over list item
                    if (SecondaryButtonHoverTextBlock.Text.Equals(Properties.Resources.FriendsStartOasisParty) ||
                        (StatusText != null && StatusText.Text != null && StatusText.Text.Equals(Properties.Resources.FriendsStatusOffline)))
                    {
                        // Visibility.Hidden keeps the buttons' layout space, so the row does not
                        // reflow when they disappear.
                        overflowGrid.Visibility = Visibility.Hidden;
                        secondaryButtonGrid.Visibility = Visibility.Hidden;
                    }
                }
            }
        }
    }             
}
