/*
 * Code-behind with no logic beyond loading this setting control's XAML layout.
 */
using System.Windows.Controls;


namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;

public partial class AllStarsSettingShareControl : UserControl
{
    public AllStarsSettingShareControl() => InitializeComponent();
}
