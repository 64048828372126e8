using System.Windows.Controls;

namespace IXVEVO.Omen.PrivacyModule.Views
{
    /// <summary>
    /// Interaction logic for PrivacyControl.xaml
    /// </summary>
    public partial class PrivacyControl
    {
        /// <summary>
        /// View registered into the entire region when the module initialises.
        /// </summary>
        public PrivacyControl()
        {
            InitializeComponent();
        }
    }
}
