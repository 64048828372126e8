/*
 * Hosts the accelerator UI declared in XAML and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AcceleratorModule.Views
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
