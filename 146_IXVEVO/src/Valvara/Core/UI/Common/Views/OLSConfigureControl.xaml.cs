/*
 * Code-behind for a user control that just loads its XAML layout and carries no logic or state.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for OLSConfigureControl.xaml
    /// </summary>
    public partial class OLSConfigureControl : UserControl
    {
        public OLSConfigureControl()
        {
            InitializeComponent();
        }
    }
}
