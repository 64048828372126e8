/*
 * The control has no logic of its own beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Views;

/// <summary>
/// ShareControl.xaml 的交互逻辑
/// </summary>
public partial class ShareControl : UserControl
{
    public ShareControl()
    {
        InitializeComponent();
    }
}
