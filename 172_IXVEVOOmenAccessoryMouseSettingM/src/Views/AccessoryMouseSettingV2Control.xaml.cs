using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV2.Views
{
    /// <summary>
    /// Interaction logic for AccessoryMouseSettingV2Control.xaml (the page the shell navigates to
    /// as "AccessoryMouseSettingV2Control").
    /// </summary>
    public partial class AccessoryMouseSettingV2Control : UserControl
    {
        public AccessoryMouseSettingV2Control()
        {
            InitializeComponent();
        }
    }
}
