/*
 * Code-behind for the new-profile form that clears all error messages whenever the user clicks
 * inside its grid.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Profiles.Module.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Features.Services.Profiles.Module.Views
{
    public partial class NewProfile : UserControl
    {
        private NewProfileViewModel _vm;
        private readonly Prism.Events.IEventAggregator _eventAggregator;

        public NewProfile()
        {
            InitializeComponent();
            // Grid_MouseDown uses _vm, so the DataContext must already be a NewProfileViewModel
            // here.
            _vm = DataContext as NewProfileViewModel;
            _eventAggregator = Mediator.EventAggregator;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _vm.DismissAllErrorMessages();
            // Leaving the event unhandled lets the click still reach the controls under it.
            e.Handled = false;
        }
    }
}
