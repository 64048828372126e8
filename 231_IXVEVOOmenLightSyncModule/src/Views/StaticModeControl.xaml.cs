using System.Windows.Controls;

namespace IXVEVO.Omen.LightSyncModule.Views
{
    /// <summary>
    /// Interaction logic for StaticModeControl.xaml
    /// </summary>
    public partial class StaticModeControl : UserControl
    {
        /// <summary>
        /// Default content of the mode region, showing the static colour picker.
        /// </summary>
        public StaticModeControl()
        {
            InitializeComponent();
        }
    }
}
