using System.Windows.Controls;

namespace IXVEVO.Omen.LightSyncModule.Views
{
    /// <summary>
    /// Interaction logic for ModeControl.xaml
    /// </summary>
    public partial class ModeControl : UserControl
    {
        /// <summary>
        /// Hosts the lighting mode menu for the module.
        /// </summary>
        public ModeControl()
        {
            InitializeComponent();
        }
    }
}
