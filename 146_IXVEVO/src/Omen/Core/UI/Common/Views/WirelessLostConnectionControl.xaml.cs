/*
 * Code-behind for a user control that only loads its XAML-defined content, with no logic or state.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for WirelessLostConnectionControl.xaml
    /// </summary>
    public partial class WirelessLostConnectionControl : UserControl
    {
        public WirelessLostConnectionControl()
        {
            InitializeComponent();
        }
    }
}
