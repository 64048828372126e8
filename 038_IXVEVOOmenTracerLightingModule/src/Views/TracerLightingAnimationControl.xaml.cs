/*
 * Code-behind whose constructor only calls InitializeComponent, which loads the XAML markup and
 * connects its named elements.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.TracerLightingModule.Views
{
    /// <summary>
    /// Interaction logic for TracerLightingAnimationControl.xaml
    /// </summary>
    public partial class TracerLightingAnimationControl : UserControl, IComponentConnector
    {
        public TracerLightingAnimationControl()
        {
            InitializeComponent();
        }

    }
}
