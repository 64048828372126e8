using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.NetworkBoosterModule.Views
{
    /// <summary>
    /// User specific app control for Network Booster
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout.
        /// </summary>
        public SettingsControl()
        {
            InitializeComponent();
        }
    }

}
