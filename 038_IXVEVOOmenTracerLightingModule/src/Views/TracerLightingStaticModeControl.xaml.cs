/*
 * Code-behind that loads its XAML, then offsets two named colour pickers in code.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.TracerLightingModule.Views
{
    /// <summary>
    /// Interaction logic for TracerLightingStaticModeControl.xaml
    /// </summary>
    public partial class TracerLightingStaticModeControl : UserControl, IComponentConnector
    {
        public TracerLightingStaticModeControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates both pickers; these margins override
            // the markup's: 136 left for the advanced picker, 33 top and 136 right for the basic
            // one.
            AdvColorPicker.Margin = new Thickness(136.0, 0.0, 0.0, 0.0);
            BasicColorPicker.Margin = new Thickness(0.0, 33.0, 136.0, 0.0);
        }

    }
}
