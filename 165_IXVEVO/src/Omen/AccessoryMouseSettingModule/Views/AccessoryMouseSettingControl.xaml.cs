using IXVEVO.Omen.Core.Analytics;

using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryMouseSettingControl.xaml
    /// </summary>
    public partial class AccessoryMouseSettingControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AccessoryMouseSettingControl()
        {
            // Loads the XAML and assigns the named elements; those fields stay null until this
            // call runs.
            InitializeComponent();
        }

    }
}
