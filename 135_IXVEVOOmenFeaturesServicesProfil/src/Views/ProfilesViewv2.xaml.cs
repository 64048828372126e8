/*
 * Code-behind for the profile list that keeps a typed view model reference from DataContext
 * changes, copies its sort index into the sort box on load, and passes slider moves to it as whole
 * numbers.
 */
using IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Views
{
    public partial class ProfilesViewV2 : UserControl
    {
        private ProfilesViewModel _vm;

        public ProfilesViewV2()
        {
            InitializeComponent();
            Loaded += ProfilesViewV2_Loaded;
            Unloaded += ProfilesViewV2_Unloaded;
        }

        private void ProfilesViewV2_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ProfilesViewV2_Loaded;
            // Both handlers are detached, so neither runs again after the first unload.
            Unloaded -= ProfilesViewV2_Unloaded;
        }

        private void ProfilesViewV2_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler needs _vm, which is set only when DataContext changes.
            profileSortComboBox.SelectedIndex = (int)_vm.SelectedSortIndex;
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so a value of 2.7 is passed as 2.
            _vm.ProfileModeSliderChange((int)e.NewValue);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _vm = DataContext as ProfilesViewModel;
        }
    }
}
