/*
 * Code-behind for MewLightingControl with no logic of its own: the constructor just loads the
 * content described in the XAML file.
 */
using System.Windows.Controls;
using System.Windows;
using IXVEVO.Omen.AccessoryMonitorLightingModule.ViewModels;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.Mew
{
    /// <summary>
    /// MewLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class MewLightingControl : UserControl
    {
        public MewLightingControl()
        {
            InitializeComponent();
        }
    }
}
