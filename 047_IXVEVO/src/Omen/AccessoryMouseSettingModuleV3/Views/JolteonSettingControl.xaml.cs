/*
 * Jolteon settings view, added by the module for an attached Jolteon mouse; it only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views
{
    public partial class JolteonSettingControl : UserControl
    {
        public JolteonSettingControl()
        {
            InitializeComponent();
        }
    }
}
