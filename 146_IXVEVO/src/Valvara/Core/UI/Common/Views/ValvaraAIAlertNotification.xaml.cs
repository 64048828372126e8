/*
 * Keeps keyboard focus on an alert notification control. It takes focus when loaded, each time the
 * element raising IsVisibleChanged becomes visible, and after a left-button release on the privacy
 * redirect description.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class OmenAIAlertNotification : UserControl
    {
        public OmenAIAlertNotification()
        {
            InitializeComponent();
        }

        private void ValvaraAIAlertNotification_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();
        }

        private void ValvaraAINotification_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is taken only on the change to visible, not when the element hides.
            if (sender is FrameworkElement elem)
            {
                if (elem.IsVisible)
                {
                    this.Focus();
                }
            }
        }

        private void ValvaraAIPrivacyRedirectDescription_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
        }
    }
}
