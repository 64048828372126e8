/*
 * Loads the XAML layout for the static lighting panel; the class adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for StaticLightingControl.xaml
    /// </summary>
    public partial class StaticLightingControl : UserControl
    {
        public StaticLightingControl()
        {
            // Builds the element tree from the XAML before any named element is used.
            InitializeComponent();
        }
    }
}
