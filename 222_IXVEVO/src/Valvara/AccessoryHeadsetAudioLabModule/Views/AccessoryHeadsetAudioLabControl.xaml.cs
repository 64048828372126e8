/*
 * Code-behind for an audio lab view whose only logic asks its view model, a BaseAudioLabViewModel,
 * to set up the driver once the control first loads.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;


namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetAudioLabControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetAudioLabControl : UserControl
    {
        public AccessoryHeadsetAudioLabControl()
        {
            InitializeComponent();
            // The driver call waits for Loaded because then the control sits in the visual tree
            // and an inherited DataContext can be read.
            this.Loaded += AccessoryHeadsetAudioLabControl_Loaded;
        }

        private void AccessoryHeadsetAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded again each time the control is re-added to the tree. Detaching
            // first keeps SetDriverInitialize to one call per instance. The DataContext must be a
            // BaseAudioLabViewModel, or the cast yields null and the call throws.
            this.Loaded -= AccessoryHeadsetAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
