/*
 * Code-behind for the view the module places in FeatureRegion; its constructor only loads the XAML
 * through InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace IXVEVO.Omen.TracerLightingModule.Views
{
    /// <summary>
    /// Interaction logic for TracerLightingControl.xaml
    /// </summary>
    public partial class TracerLightingControl : UserControl, IComponentConnector
    {
        public TracerLightingControl()
        {
            InitializeComponent();
        }
    }
}
