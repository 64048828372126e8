/*
 * Code-behind for the shared view; its constructor loads the XAML markup.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryPowerModule.Views
{
    public partial class SharedControl : UserControl
    {
        public SharedControl()
        {
            InitializeComponent();
        }
    }
}
