/*
 * Loads the XAML layout for the sync lighting panel; the class adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for SyncLightingControl.xaml
    /// </summary>
    public partial class SyncLightingControl : UserControl
    {
        public SyncLightingControl()
        {
            // Builds the element tree from the XAML before any named element is used.
            InitializeComponent();
        }
    }
}
