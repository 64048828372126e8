/*
 * Code-behind whose constructor only loads and connects its XAML markup through
 * InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Markup;
namespace IXVEVO.Omen.TracerLightingModule.Views
{
    /// <summary>
    /// TracerLightingControlOff.xaml 的互動邏輯
    /// </summary>
    public partial class TracerLightingControlOff : UserControl, IComponentConnector
    {
        public TracerLightingControlOff()
        {
            InitializeComponent();
        }

    }
}
