/*
 * Code-behind for the Foghorn audio lab view. It has no logic beyond its markup except a single
 * driver initialization through its BaseAudioLabViewModel when first loaded.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetFoghornAudioLabControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetFoghornAudioLabControl : UserControl
    {
        public AccessoryHeadsetFoghornAudioLabControl()
        {
            InitializeComponent();
            // The work is deferred from the constructor to Loaded so that the view model bound to
            // this control is reachable through DataContext.
            this.Loaded += AccessoryHeadsetFoghornAudioLabControl_Loaded;
        }

        private void AccessoryHeadsetFoghornAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler before the call means later Loaded events, which fire whenever
            // the control is re-attached, do not initialize the driver again. The DataContext is
            // required to be a BaseAudioLabViewModel.
            this.Loaded -= AccessoryHeadsetFoghornAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
