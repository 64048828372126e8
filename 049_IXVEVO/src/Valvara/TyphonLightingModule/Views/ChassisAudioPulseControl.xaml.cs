/*
 * User control that places a ChassisAudioPulseControlU2 inside its ChassisAudioPulseContent
 * element at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.TyphonLightingModule.Views
{
    /// <summary>
    /// Interaction logic for ChassisAudioPulseControl.xaml
    /// </summary>
    public partial class ChassisAudioPulseControl : UserControl
    {
        public ChassisAudioPulseControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since the named element exists only after the XAML
            // loads.
            ChassisAudioPulseContent.Content = new ChassisAudioPulseControlU2();
        }
    }
}
