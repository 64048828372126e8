/*
 * Code-behind that only loads the XAML for the ArtiChassisControl view; it has no logic of its
 * own.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.ArticunoLightingModule.Views
{
    /// <summary>
    /// Interaction logic for artiChassisControl.xaml
    /// </summary>
    public partial class ArtiChassisControl : UserControl
    {
        public ArtiChassisControl()
        {
            InitializeComponent();
        }
    }
}
