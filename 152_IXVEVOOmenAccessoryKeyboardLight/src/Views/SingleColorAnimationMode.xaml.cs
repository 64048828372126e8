namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

/// <summary>
///     Interaction logic for SingleColorAnimationMode.xaml
/// </summary>
public partial class SingleColorAnimationMode
{
    /// <summary>
    /// Only loads the XAML; any bindings come from the markup.
    /// </summary>
    public SingleColorAnimationMode()
    {
        InitializeComponent();
    }
}
