/*
 * Main overclocking control that starts with its background element collapsed and copies every
 * change in its own visibility into the view model's IsUpdateOC flag.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.OverclockingAMDModule.ViewModels;

namespace IXVEVO.Omen.OverclockingAMDModule.Views
{
    public partial class OverclockingAMDMainControl : UserControl
    {
        public OverclockingAMDMainControl()
        {
            InitializeComponent();
            this.background.Visibility = Visibility.Collapsed;
            this.IsVisibleChanged += OverclockingAMDMainControl_IsVisibleChanged;
        }

        private void OverclockingAMDMainControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that is not the view model, for example one not yet set, leaves the
            // flag unchanged.
            var dataContext = this.DataContext as OverclockingAMDControlViewModel;
            if (dataContext == null)
            {
                return;
            }
            // IsVisible's new value is a bool, so true while shown and false while hidden.
            var value = (bool)e.NewValue;
            dataContext.IsUpdateOC = value;
        }
    }
}
