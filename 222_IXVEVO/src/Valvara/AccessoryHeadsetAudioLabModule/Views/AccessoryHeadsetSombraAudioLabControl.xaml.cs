/*
 * Code-behind for the Sombra audio lab view. Its only behaviour is a one-time driver
 * initialization through the BaseAudioLabViewModel set as its DataContext, run when the control
 * first loads.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetSombraAudioLabControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetSombraAudioLabControl : UserControl
    {
        public AccessoryHeadsetSombraAudioLabControl()
        {
            InitializeComponent();
            // Loaded is used instead of the constructor because the DataContext may still be unset
            // while the control is being built.
            this.Loaded += AccessoryHeadsetSombraAudioLabControl_Loaded;
        }

        private void AccessoryHeadsetSombraAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires on every re-attach to the visual tree, so the handler detaches itself
            // to keep initialization to one call. The DataContext has to be a
            // BaseAudioLabViewModel, or the call throws.
            this.Loaded -= AccessoryHeadsetSombraAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
