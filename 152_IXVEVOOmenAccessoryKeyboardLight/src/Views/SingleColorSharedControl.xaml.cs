namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

/// <summary>
///     Interaction logic for SingleColorSharedControl.xaml
/// </summary>
public partial class SingleColorSharedControl
{
    /// <summary>
    /// Only loads the XAML; any bindings come from the markup.
    /// </summary>
    public SingleColorSharedControl()
    {
        InitializeComponent();
    }
}
