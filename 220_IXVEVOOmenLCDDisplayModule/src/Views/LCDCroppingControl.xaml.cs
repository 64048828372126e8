/*
 * Code-behind for the view the module registers as a dialog; the constructor just loads its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDCroppingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDCroppingControl : UserControl
    {
        public LCDCroppingControl()
        {
            InitializeComponent();
        }
    }
}
