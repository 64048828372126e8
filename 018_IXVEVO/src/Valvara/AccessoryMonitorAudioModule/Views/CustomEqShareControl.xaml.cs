/*
 * Code-behind that only builds the control's XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// CustomEqShareControl.xaml 的交互逻辑
/// </summary>
public partial class CustomEqShareControl : UserControl
{
    public CustomEqShareControl()
    {
        InitializeComponent();
    } 
}
