/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     MiniKBBasicAdvBtnControl.xaml 的交互逻辑
/// </summary>
public partial class MiniKBBasicAdvBtnControl : UserControl
{
    public MiniKBBasicAdvBtnControl()
    {
        InitializeComponent();
    }
}
