/*
 * Loads the XAML layout for the lighting-off panel; the class adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for OffLightingControl.xaml
    /// </summary>
    public partial class OffLightingControl : UserControl
    {
        public OffLightingControl()
        {
            // Builds the element tree from the XAML before any named element is used.
            InitializeComponent();
        }
    }
}
