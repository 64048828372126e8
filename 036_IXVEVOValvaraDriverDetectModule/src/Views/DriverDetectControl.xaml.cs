/*
 * Code-behind for the driver detection view; the constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.DriverDetectModule.Views
{
    /// <summary>
    /// Interaction logic for DriverDetectControl.xaml
    /// </summary>
    public partial class DriverDetectControl : System.Windows.Controls.UserControl
    {
        public DriverDetectControl()
        {
            InitializeComponent();
        }
    }
}
