using IXVEVO.Valvara.Core.UI.Common.Extensions;
using IXVEVO.Valvara.Core.Analytics;
using System.Windows.Controls;
using IXVEVO.Valvara.Core.Logger;
using IXVEVO.Valvara.Core.UI.Common.Models;
using IXVEVO.Valvara.Core.Common.Utilities;
using System.Windows;
using IXVEVO.Valvara.Core.Common;

namespace IXVEVO.Valvara.DraxSettingModule.Views
{
    /// <summary>
    /// Interaction logic for DraxSettingControl.xaml
    /// </summary>
    public partial class DraxSettingControl : UserControl
    {
        /// <summary>
        /// Its view model is resolved by Prism's naming convention through AutoWireViewModel in the
        /// XAML.
        /// </summary>
        public DraxSettingControl() : base()
        {
            this.InitializeComponent();
        }
    }
}
