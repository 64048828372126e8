using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Model.Accessories.Daffy2.DataStructure.DataClass;
using IXVEVO.Omen.Core.Model.Daffy2.DataStructure.Constants;
using Enums = IXVEVO.Omen.Core.Model.Accessories.Daffy2.DataStructure.Constants.Enums;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views
{
    public partial class Daffy2SettingControl : UserControl
    {
        /// <summary>
        /// Empty page for the Daffy2 mouse, added once by the module only while that model is
        /// attached.
        /// </summary>
        public Daffy2SettingControl()
        {
            InitializeComponent();
        }
    }
}
