using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for OLSWarningControl.xaml
    /// </summary>
    public partial class OLSWarningControl : UserControl
    {
        public OLSWarningControl()
        {
            // Builds the control from its XAML; this class adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
