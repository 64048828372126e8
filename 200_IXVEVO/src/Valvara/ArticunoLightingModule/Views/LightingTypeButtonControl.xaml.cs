/*
 * Code-behind that only loads the XAML-defined lighting type button control, with no logic of its
 * own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for LightingTypeButtonControl.xaml
    /// </summary>
    public partial class LightingTypeButtonControl : UserControl
    {
        public LightingTypeButtonControl()
        {
            InitializeComponent();
        }
    }
}
