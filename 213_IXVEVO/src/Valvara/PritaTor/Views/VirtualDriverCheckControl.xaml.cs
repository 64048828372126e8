/*
 * One of the three views the module registers into FeatureRegion; its constructor only builds the
 * controls declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Prism.Regions;
using IXVEVO.Omen.PritaTor.ViewModels;

namespace IXVEVO.Omen.PritaTor.Views
{
    public partial class VirtualDriverCheckControl : UserControl
    {
        public VirtualDriverCheckControl()
        {
            InitializeComponent();
        }
    }
}
