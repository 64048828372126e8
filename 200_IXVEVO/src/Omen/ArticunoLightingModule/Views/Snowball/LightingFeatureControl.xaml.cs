/*
 * Code-behind that scrolls the function area by wheel delta, closes menus and the tooltip on mouse
 * down, and blocks non-digit input.
 */
using IXVEVO.Omen.ArticunoLightingModule.ViewModels.Snowball;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace IXVEVO.Omen.ArticunoLightingModule.Views.Snowball;
/// <summary>
/// Interaction logic for LightingFeatureControl.xaml.
/// </summary>
public partial class LightingFeatureControl
{
    public LightingFeatureControl()
    {
        InitializeComponent();
    }

    private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // Wheel up gives a positive delta, e.g. 120, so the offset drops by 120 and the content
        // scrolls up.
        FunctionAreaScrollViewer.ScrollToVerticalOffset(FunctionAreaScrollViewer.VerticalOffset - e.Delta);
    }

    private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
    {
        var vm = DataContext as LightingFeatureControlViewModel;
        vm.CloseAllDotMenu();
        vm.DeviceSetupTooltipOpen = false;
    }

    private void NumberOfLed_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Setting Handled cancels the typed text when any non-digit appears, so "a" is dropped but
        // "7" passes.
        var regex = new Regex("[^0-9]+");
        e.Handled = regex.IsMatch(e.Text);
    }
}
