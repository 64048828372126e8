/*
 * Code-behind for a user control that only loads its XAML layout in the constructor.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// KBBasicAdvColorPickerControl.xaml 的交互逻辑
    /// </summary>
    public partial class KBBasicAdvColorPickerControl : UserControl
    {
        public KBBasicAdvColorPickerControl()
        {
            InitializeComponent();
        }
    }
}
