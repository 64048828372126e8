/*
 * Code-behind for the view that ChassisAudioPulseControl hosts; its constructor only loads the
 * XAML layout.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAudioPulseControlU2.xaml
    /// </summary>
    public partial class ChassisAudioPulseControlU2 : UserControl
    {
        public ChassisAudioPulseControlU2()
        {
            InitializeComponent();
        }
    }
}
