/*
 * Code-behind for the top-level mouse lighting view that the module puts in the feature region; it
 * only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryMouseLightingControl.xaml
    /// </summary>
    public partial class AccessoryMouseLightingControl : UserControl
    {
        public AccessoryMouseLightingControl()
        {
            InitializeComponent();
        }
    }
}
