/*
 * Hosts the layout defined in XAML for the settings control, with no logic beyond building it.
 */
using IXVEVO.Omen.Core.UI.Common.Extensions;
using IXVEVO.Omen.Core.Analytics;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Common.Utilities;
using System.Windows;
using IXVEVO.Omen.Core.Common;

namespace IXVEVO.Omen.DraxSettingModule.Views
{
    /// <summary>
    /// Interaction logic for DraxSettingControl.xaml
    /// </summary>
    public partial class DraxSettingControl : UserControl
    {
        public DraxSettingControl() : base()
        {
            // InitializeComponent loads the XAML and must run before any named element is used.
            this.InitializeComponent();
        }
    }
}
