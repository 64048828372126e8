/*
 * Loads the XAML layout for a lighting zone; the class adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for LightingZoneControl.xaml
    /// </summary>
    public partial class LightingZoneControl : UserControl
    {
        public LightingZoneControl()
        {
            // Builds the element tree from the XAML before any named element is used.
            InitializeComponent();
        }
    }
}
