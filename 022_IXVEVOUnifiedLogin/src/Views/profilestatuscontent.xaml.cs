/*
 * Code-behind for the inner content of ProfileStatus, which binds this control's DataContext to
 * its own. A typed view model reference therefore follows whatever DataContext ProfileStatus
 * receives.
 */
using IXVEVO.UnifiedLogin.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for ProfileStatusContent.xaml
    /// </summary>
    public partial class ProfileStatusContent : UserControl
    {        
        ProfileStatusViewModel _vm;

        public ProfileStatusContent()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The value is null whenever the DataContext is null or not a ProfileStatusViewModel.
            _vm = this.DataContext as ProfileStatusViewModel;
        }
    }
}
