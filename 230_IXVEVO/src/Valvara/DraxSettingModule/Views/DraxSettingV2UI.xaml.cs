/*
 * Code-behind for the V2 settings page, which the module places into both the regular and the
 * compact feature regions.
 */
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.DraxSettingModule.Properties;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DraxSettingModule.Views
{
    /// <summary>
    /// Interaction logic for DraxSettingV2UI.xaml
    /// </summary>
    public partial class DraxSettingV2UI : UserControl
    {
        public DraxSettingV2UI() : base()
        {
            this.InitializeComponent();
        }
    }
}
