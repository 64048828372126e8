/*
 * Code-behind with no logic of its own. The Zazu audio lab view creates one per instance and sets
 * it as its content.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for ZazuV2UI.xaml
    /// </summary>
    public partial class ZazuV2UI : UserControl
    {
        public ZazuV2UI()
        {
            // This call loads the markup declared in ZazuV2UI.xaml.
            InitializeComponent();
        }
    }
}
