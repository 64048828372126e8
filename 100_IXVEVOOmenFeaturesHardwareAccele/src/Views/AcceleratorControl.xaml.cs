/*
 * Code-behind for the accelerator view, which the module registers with the feature region; the
 * constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Features.Hardware.Accelerator.Module.Views
{
    /// <summary>
    /// Interaction logic for AcceleratorControl.xaml
    /// </summary>
    internal sealed partial class AcceleratorControl : UserControl
    {
        public AcceleratorControl()
        {
            InitializeComponent();
        }
    }
}
