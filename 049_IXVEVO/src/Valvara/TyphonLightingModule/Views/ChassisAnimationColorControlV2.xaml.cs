/*
 * User control whose content slot is filled in code with a ChassisAnimationColorControlV2U2 view.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAnimationColorControlV2.xaml
    /// </summary>
    public partial class ChassisAnimationColorControlV2 : UserControl
    {
        public ChassisAnimationColorControlV2()
        {
            InitializeComponent();

            // Runs after InitializeComponent, which creates the named content element.
            ChassisAnimationColorContentV2.Content = new ChassisAnimationColorControlV2U2();
        }
    }
}
