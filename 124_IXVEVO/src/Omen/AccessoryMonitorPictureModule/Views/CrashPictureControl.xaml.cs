/*
 * WPF user control code-behind; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorPictureModule.Views
{
    public partial class CrashPictureControl : UserControl
    {
        public CrashPictureControl()
        {
            InitializeComponent();
        }
    }
}
