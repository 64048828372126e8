/*
 * Code-behind for the lighting view that the module registers with "FeatureRegion"; it shows a
 * PerseusLightingControlV2 as its content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for PerseusLightingControl.xaml
    /// </summary>
    public partial class PerseusLightingControl : UserControl
    {
        public PerseusLightingControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates PerseusLightingContentControl.
            PerseusLightingContentControl.Content = new PerseusLightingControlV2();
        }
    }
}
