/*
 * UserControl whose constructor only builds the layout defined in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Analytics;

namespace IXVEVO.Omen.AccessoryMouseSettingModuleV3.Views
{
    public partial class ShareControl : UserControl
    {
        public ShareControl()
        {
            InitializeComponent();
        }
    }
}
