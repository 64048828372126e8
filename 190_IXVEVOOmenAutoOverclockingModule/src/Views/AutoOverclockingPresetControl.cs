/*
 * Creates the preset user control and loads its XAML layout through InitializeComponent; the
 * imported view model and SDK namespaces are not used in this code.
 */
using IXVEVO.Omen.AutoOverclockingModule.ViewModels;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AutoOverclockingModule.Views
{
    /// <summary>
    /// AutoOverclockingPresetControl.xaml 的交互逻辑
    /// </summary>
    public partial class AutoOverclockingPresetControl : UserControl
    {
        public AutoOverclockingPresetControl()
        {
            InitializeComponent();
        }
    }
}
