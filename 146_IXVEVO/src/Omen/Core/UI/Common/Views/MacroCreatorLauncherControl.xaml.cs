/*
 * Code-behind for the launcher macro creator view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    public partial class MacroCreatorLauncherControl : UserControl
    {
        public MacroCreatorLauncherControl()
        {
            InitializeComponent();
        }
    }
}
