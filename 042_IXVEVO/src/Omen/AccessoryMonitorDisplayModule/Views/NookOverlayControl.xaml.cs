/*
 * Defines a WPF user control whose constructor only loads its companion XAML layout and adds no
 * behavior of its own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorDisplayModule.Views
{
    /// <summary>
    /// Interaction logic for NookOverlayControl.xaml
    /// </summary>
    public partial class NookOverlayControl : UserControl
    {
        public NookOverlayControl()
        {
            // Elements named in the XAML stay null until this call returns.
            InitializeComponent();
        }
    }
}
