using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views;

/// <summary>
/// Interaction logic for ClankSettingControl.xaml
/// </summary>
public partial class ClankSettingControl : UserControl
{
    /// <summary>
    /// Builds the XAML-defined header; this control holds no logic of its own.
    /// </summary>
    public ClankSettingControl() => InitializeComponent();
}
