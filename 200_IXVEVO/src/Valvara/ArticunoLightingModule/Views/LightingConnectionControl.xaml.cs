/*
 * Code-behind that only loads the XAML-defined lighting connection control; it has no logic of its
 * own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for LightingConnectionControl.xaml
    /// </summary>
    public partial class LightingConnectionControl : UserControl
    {
        public LightingConnectionControl()
        {
            InitializeComponent();
        }
    }
}
