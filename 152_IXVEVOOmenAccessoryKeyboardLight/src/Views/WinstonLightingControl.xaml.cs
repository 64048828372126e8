/*
 * Code-behind for the Winston keyboard lighting view; only loads its markup.
 */
namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

public partial class WinstonLightingControl
{
    public WinstonLightingControl()
    {
        InitializeComponent();
    }
}
