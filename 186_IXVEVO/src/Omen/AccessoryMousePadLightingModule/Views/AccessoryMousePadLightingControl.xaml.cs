/*
 * Hosts the main mouse pad lighting screen defined in XAML; the class does nothing beyond loading
 * that markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Views
{
    /// <summary>
    ///     Interaction logic for AccessoryMousePadLightingControl.xaml
    /// </summary>
    public partial class AccessoryMousePadLightingControl : UserControl
    {
        public AccessoryMousePadLightingControl()
        {
            // Builds the element tree from the XAML; named elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}
