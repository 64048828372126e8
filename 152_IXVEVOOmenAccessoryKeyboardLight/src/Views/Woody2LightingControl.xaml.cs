/*
 * Code-behind for the Woody2 keyboard lighting view; only loads its markup.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

public partial class Woody2LightingControl
{
    public Woody2LightingControl()
    {
        InitializeComponent();
    }
}
