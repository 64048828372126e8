namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

/// <summary>
///     Interaction logic for OffMode.xaml
/// </summary>
public partial class OffMode
{
    /// <summary>
    /// Only loads the XAML; any bindings come from the markup.
    /// </summary>
    public OffMode()
    {
        InitializeComponent();
    }
}
