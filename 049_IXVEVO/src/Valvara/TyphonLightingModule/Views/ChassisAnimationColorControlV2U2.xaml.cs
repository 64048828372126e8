/*
 * Code-behind for the view that ChassisAnimationColorControlV2 places in its content slot; all
 * layout and behavior come from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAnimationColorControlV2U2.xaml
    /// </summary>
    public partial class ChassisAnimationColorControlV2U2 : UserControl
    {
        public ChassisAnimationColorControlV2U2()
        {
            InitializeComponent();
        }
    }
}
