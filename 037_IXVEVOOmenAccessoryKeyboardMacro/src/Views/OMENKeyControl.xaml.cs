/*
 * Code-behind for OMENKeyControl, whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;


namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Views
{
    /// <summary>
    /// OMENKeyControl.xaml 的互動邏輯
    /// </summary>
    public partial class OMENKeyControl : UserControl
    {
        public OMENKeyControl()
        {
            InitializeComponent();
        }
    }
}
