/*
 * Home page view: it puts a new LaunchV2 in its LaunchContent host and passes its width to the
 * LaunchViewModel on every size change.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;

namespace IXVEVO.Omen.Features.Services.Launch.Module.Views
{
    /// <summary>
    /// Interaction logic for LaunchView.xaml
    /// </summary>
    public partial class LaunchView : UserControl
    {
        private readonly LaunchViewModel _vm;
        public LaunchView()
        {
            InitializeComponent();
            _vm = this.DataContext as LaunchViewModel;
            LaunchV2 launchv2 = new LaunchV2();
            LaunchContent.Content = launchv2;
        }

        private void LaunchView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // ActualWidth is the width after layout, so the view model gets the rendered size.
            _vm.LaunchWidth = this.ActualWidth;
        }
    }

}
