using System.Windows;
using System.Windows.Controls;
using IXVEVO.UnifiedLogin.ViewModels;

namespace IXVEVO.UnifiedLogin.Views
{
    /// <summary>
    /// Interaction logic for FriendsIcon.xaml
    /// </summary>
    public partial class FriendsIcon : UserControl
    {
        private FriendsIconViewModel _vm;
        public  FriendsIcon()
        {
            InitializeComponent();
            // _vm is still null here, so DataContext is left to inherit from the parent.
            if (_vm != null)
                this.DataContext = _vm;

        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Null when the new DataContext is not a FriendsIconViewModel.
            _vm = this.DataContext as FriendsIconViewModel;
        }
    }
}
