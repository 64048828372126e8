/*
 * Drake2 settings view, which the module creates when that mouse is attached; its constructor only
 * loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views
{
    public partial class Drake2SettingControl : UserControl
    {
        public Drake2SettingControl()
        {
            InitializeComponent();
        }
    }
}
