/*
 * Code-behind for a shared panel that only loads its markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMouseLightingModuleV3.Views
{
    public partial class ShareControl : UserControl
    {
        public ShareControl()
        {
            InitializeComponent();
        }
    }
}
