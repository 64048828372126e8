/*
 * Code-behind for the static single-colour view; it passes size changes to its view model, which
 * must already be the DataContext when the event fires.
 */
using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels;
using System.Windows;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

/// <summary>
///     Interaction logic for SingleColorStaticMode.xaml
/// </summary>
public partial class SingleColorStaticMode
{
    private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        (DataContext as SingleColorStaticModeViewModel).UserControl_SizeChanged(sender, e);
    }

    public SingleColorStaticMode()
    {
        InitializeComponent();
    }
}
