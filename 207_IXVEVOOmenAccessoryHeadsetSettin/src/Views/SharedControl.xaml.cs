using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetSettingsModule.Views
{
    /// <summary>
    /// Interaction logic for SharedControl.xaml
    /// </summary>
    public partial class SharedControl : UserControl
    {
        /// <summary>
        /// Empty view with no code of its own; everything comes from the markup.
        /// </summary>
        public SharedControl()
        {
            InitializeComponent();
        }
    }
}
