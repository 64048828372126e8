using System.Windows.Controls;

namespace IXVEVO.Omen.FourZoneModule.Views
{
    /// <summary>
    /// Interaction logic for FourZoneControl.xaml
    /// </summary>
    public partial class FourZoneControl : UserControl
    {
        /// <summary>
        /// The view is built by Prism's region manager, not by the module code.
        /// </summary>
        public FourZoneControl()
        {
            InitializeComponent();

        }
    }
}
