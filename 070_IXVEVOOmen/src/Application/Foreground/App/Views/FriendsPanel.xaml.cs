/*
 * Panel that raises LostFocusIgnoreChildren only when focus leaves the panel entirely, not when it
 * moves between elements inside it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    /// <summary>
    /// Interaction logic for FriendsPanel.xaml
    /// </summary>
    public partial class FriendsPanel
    {
        public FriendsPanel()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler? LostFocusIgnoreChildren;

        internal void FriendsPanel_LostFocus(object sender, RoutedEventArgs e)
        {
            // If no application window is active, nothing is raised.
            if (System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) is not { } activeWindow)
            {
                return;
            }

            // Searches upward from the active window's focused element. Finding no FriendsPanel
            // ancestor means focus has moved outside this panel.
            if (VisualTreeHelperExt.TryFindParent<FriendsPanel>(FocusManager.GetFocusedElement(activeWindow) as FrameworkElement) == null)
            {
                LostFocusIgnoreChildren?.Invoke(this, e);
            }
        }
    }
}
