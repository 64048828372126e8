/*
 * Code-behind for the no-network view; as soon as the view has loaded, it takes keyboard focus.
 */
using System.Windows;

namespace OmenFeedback.Views
{

    public partial class NoNetworkControl
    {
        public NoNetworkControl()
        {
            InitializeComponent();

            Loaded += NoNetworkPopup_Loaded;
        }

        private void NoNetworkPopup_Loaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }
    }
}
