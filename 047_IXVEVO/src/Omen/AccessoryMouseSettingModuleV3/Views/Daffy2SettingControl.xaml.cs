/*
 * Code-behind for the Daffy2 settings view, whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views
{
    public partial class Daffy2SettingControl : UserControl
    {
        public Daffy2SettingControl()
        {
            InitializeComponent();
        }
    }
}
