using IXVEVO.Valvara.AccessoryHeadsetAudioLabModule.Messages;
using IXVEVO.Valvara.AccessoryHeadsetAudioLabModule.Utility;
using IXVEVO.Valvara.AccessoryHeadsetAudioLabModule.ViewModels;
using IXVEVO.Valvara.Core.Common;
using IXVEVO.Valvara.Core.Model.Device.Enums;
using IXVEVO.Valvara.Core.Model.Device.Models;
using Prism.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Valvara.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for ZazuV2UI.xaml
    /// </summary>
    public partial class ZazuV2UI : UserControl
    {
        /// <summary>
        /// Content for the Zazu page, created by AccessoryHeadsetZazuAudioLabControl rather than by
        /// the region manager.
        /// </summary>
        public ZazuV2UI()
        {
            InitializeComponent();
        }
    }
}
