using IXVEVO.Omen.RewardsModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.RewardsModule.Views
{
    public sealed partial class RewardsDateOfBirthControl : UserControl
    {
        private readonly RewardsDateOfBirthControlViewModel _vm;

        public RewardsDateOfBirthControl()
        {
            InitializeComponent();
            // Read only once here, so the DataContext must already be this view model type; later
            // DataContext changes are not seen.
            _vm = DataContext as RewardsDateOfBirthControlViewModel;
        }

        // The learn more link doesn't use commands so we need this handler.
        private void LinkClickHandler(object sender, RoutedEventArgs e) => _vm.HandleVersusLearnMoreClick();
    }
}
