/*
 * Code-behind for a daisy chain lighting user control that only loads its XAML layout when it is
 * constructed.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views.DaisyChain
{
    /// <summary>
    /// Interaction logic for DaisyChainLightingControl.xaml
    /// </summary>
    public partial class DaisyChainLightingControl : UserControl
    {
        /// <inheritdoc />
        public DaisyChainLightingControl()
        {
            this.InitializeComponent();
        }
    }
}
