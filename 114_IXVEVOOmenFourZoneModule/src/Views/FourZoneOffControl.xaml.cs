/*
 * Code-behind for FourZoneOffControl, whose only logic is loading its XAML markup when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.FourZoneModule.Views
{
    /// <summary>
    /// Interaction logic for FourZoneOffControl.xaml
    /// </summary>
    public partial class FourZoneOffControl : UserControl
    {
        public FourZoneOffControl()
        {
            InitializeComponent();
        }
    }
}
