/*
 * Code-behind for the daisy chain lighting feature view: it scrolls the function area on mouse
 * wheel, closes menus and the setup tooltip on click, and limits the LED count box to digits.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using IXVEVO.Omen.ArticunoLightingModule.ViewModels;
using IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball;

namespace IXVEVO.Omen.ArticunoLightingModule.Views.DaisyChain
{
    /// <summary>
    /// Interaction logic for DaisyChainLightingFeatureControl.xaml
    /// </summary>
    public partial class DaisyChainLightingFeatureControl : UserControl
    {
        /// <summary>
        /// DaisyChainLightingFeatureControl
        /// </summary>
        public DaisyChainLightingFeatureControl()
        {
            this.InitializeComponent();
        }
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Subtracting Delta scrolls up for a positive wheel notch and down for a negative one,
            // so one notch of 120 moves the offset by 120.
            this.FunctionAreaScrollViewer.ScrollToVerticalOffset(this.FunctionAreaScrollViewer.VerticalOffset - e.Delta);
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var viewmodel = this.DataContext as LightingFeatureControlViewModel;
            viewmodel.CloseAllDotMenu();
            viewmodel.DeviceSetupTooltipOpen = false;
        }
        private void NumberOfLed_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex r = new Regex("[^0-9]+");
            // Setting Handled to true drops the typed text, so any non-digit character blocks the
            // whole input: '5a' is rejected while '5' passes.
            e.Handled = r.IsMatch(e.Text);
        }
    }
}
