/*
 * Loads the startup check control's XAML layout; everything it shows and does is defined in the
 * markup, not here.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for StartupSanityCheckControl.xaml
    /// </summary>
    public partial class StartupSanityCheckControl : UserControl
    {
        public StartupSanityCheckControl()
        {
            InitializeComponent();
        }
    }
}
