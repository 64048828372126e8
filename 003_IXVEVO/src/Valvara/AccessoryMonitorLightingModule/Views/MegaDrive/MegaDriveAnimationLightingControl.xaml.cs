/*
 * Code-behind whose constructor only loads the control's XAML; everything visible is defined
 * there.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Views.MegaDrive
{
    public partial class MegaDriveAnimationLightingControl : UserControl
    {
        public MegaDriveAnimationLightingControl()
        {
            InitializeComponent();
        }
    }
}
