/*
 * Code-behind for the custom view placed in LCDDisplayRegion; all its layout and behavior come
 * from its XAML.
 */
using IXVEVO.Omen.Core.UI.Common.Views;
using IXVEVO.Omen.Logger;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.LCDDisplayModule.Views
{
    /// <summary>
    /// LCDCustomControl.xaml 的交互逻辑
    /// </summary>
    public partial class LCDCustomControl : UserControl
    {
        public LCDCustomControl()
        {
            InitializeComponent();
        }
    }
}
