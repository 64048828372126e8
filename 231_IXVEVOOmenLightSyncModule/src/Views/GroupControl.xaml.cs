using System.Windows.Controls;

namespace IXVEVO.Omen.LightSyncModule.Views
{
    /// <summary>
    /// Interaction logic for GroupControl.xaml
    /// </summary>
    public partial class GroupControl : UserControl
    {
        /// <summary>
        /// Hosts the list of laptop and accessory icons for the lighting groups.
        /// </summary>
        public GroupControl()
        {
            InitializeComponent();
        }
    }
}
