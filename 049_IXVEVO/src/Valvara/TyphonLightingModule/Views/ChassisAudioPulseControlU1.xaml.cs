/*
 * Code-behind for a XAML-only user control; construction just loads the markup with no added
 * behavior.
 */
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAudioPulseControlU1.xaml
    /// </summary>
    public partial class ChassisAudioPulseControlU1 : UserControl
    {
        public ChassisAudioPulseControlU1()
        {
            InitializeComponent();
        }
    }
}
