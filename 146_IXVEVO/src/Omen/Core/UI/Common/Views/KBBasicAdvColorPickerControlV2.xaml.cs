/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     KBBasicAdvColorPickerControlV2.xaml 的交互逻辑
/// </summary>
public partial class KBBasicAdvColorPickerControlV2 : UserControl
{
    public KBBasicAdvColorPickerControlV2()
    {
        InitializeComponent();
    }
}
