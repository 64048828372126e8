/*
 * Code-behind for the V2 lighting view; it only loads its XAML and is created as
 * PerseusLightingControl's content.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.PerseusLightingModule.Views
{
    /// <summary>
    /// Interaction logic for PerseusLightingControlV2.xaml
    /// </summary>
    public partial class PerseusLightingControlV2 : UserControl
    {
        public PerseusLightingControlV2()
        {
            InitializeComponent();
        }
    }
}
