using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using IXVEVO.Valvara.PritaTor.ViewModels;

namespace IXVEVO.Valvara.PritaTor.Views;

public partial class VirtualAudioControl : UserControl
{
    /// <summary>
    /// Builds the named audio elements from the XAML. The module registers this view with
    /// "FeatureRegion".
    /// </summary>
    public VirtualAudioControl()
    {
        InitializeComponent();
    }

}
