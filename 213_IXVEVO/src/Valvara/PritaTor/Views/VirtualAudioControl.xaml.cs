/*
 * One of the three views the module registers into FeatureRegion; its constructor loads the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using IXVEVO.Omen.PritaTor.ViewModels;

namespace IXVEVO.Omen.PritaTor.Views;

public partial class VirtualAudioControl : UserControl
{
    public VirtualAudioControl()
    {
        InitializeComponent();
    }

}
