/*
 * Code-behind for a user control defined entirely in its XAML; the constructor only loads that
 * markup and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAnimationColorControlV2U1.xaml
    /// </summary>
    public partial class ChassisAnimationColorControlV2U1 : UserControl
    {
        public ChassisAnimationColorControlV2U1()
        {
            InitializeComponent();
        }
    }
}
