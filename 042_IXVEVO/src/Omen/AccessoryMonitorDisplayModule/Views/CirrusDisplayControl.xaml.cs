using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;

/// <summary>
/// Interaction logic for CirrusDisplayControl.xaml
/// </summary>
public partial class CirrusDisplayControl : UserControl
{
    /// <summary>
    /// The view sets no DataContext at run time; its bindings rely on the inherited one.
    /// </summary>
    public CirrusDisplayControl() => InitializeComponent();
}
