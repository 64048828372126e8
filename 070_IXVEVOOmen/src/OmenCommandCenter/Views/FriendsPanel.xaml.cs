/*
 * Raises LostFocusIgnoreChildren when this panel loses focus to something outside it, and stays
 * silent when the focus only moves inside it.
 */
using IXVEVO.Omen.Core.UI.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.OmenCommandCenter.Views
{
    /// <summary>
    /// Interaction logic for FriendsPanel.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]// Cannot unit test open .xaml files
    public partial class FriendsPanel : UserControl
    {
        public FriendsPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Subscribers receive this panel as sender and the original RoutedEventArgs.
        /// </summary>
        public event RoutedEventHandler LostFocusIgnoreChildren;

        internal void FriendsPanel_LostFocus(object sender, RoutedEventArgs e)
        {
            // Takes the focused element of the single active window, or null if there is none, and
            // asks TryFindParent whether it sits under a FriendsPanel; SingleOrDefault throws if
            // more than one window is active.
            var nonChildThatHasFocus =
                ((Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive) is Window activeWindow ? FocusManager.GetFocusedElement(activeWindow) : null) as FrameworkElement)
                    .TryFindParent<FriendsPanel>() is null;

            if (nonChildThatHasFocus)
            {
                this.LostFocusIgnoreChildren?.Invoke(this, e);
            }
        }
    }
}
