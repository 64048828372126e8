/*
 * Code-behind for the Pharah audio lab view. It loads its markup and, on the first Loaded event
 * only, tells the bound BaseAudioLabViewModel to initialize the driver.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetPharahAudioLabControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetPharahAudioLabControl : UserControl
    {
        public AccessoryHeadsetPharahAudioLabControl()
        {
            InitializeComponent();
            // The subscription is made here, but SetDriverInitialize runs only once the control is
            // in the tree and its DataContext is available.
            this.Loaded += AccessoryHeadsetPharahAudioLabControl_Loaded;
        }

        private void AccessoryHeadsetPharahAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself first, so re-attaching the control to the tree
            // cannot trigger a second driver initialization. A DataContext that is not a
            // BaseAudioLabViewModel makes the cast null and the call throw.
            this.Loaded -= AccessoryHeadsetPharahAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
