/*
 * Code-behind whose constructor only loads this overlay control's XAML-defined content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;

public partial class AllStarsOverlayShareControl : UserControl
{
    public AllStarsOverlayShareControl() => InitializeComponent();
}
