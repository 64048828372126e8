/*
 * Code-behind for the Viper speaker audio lab view. Apart from loading its markup, it only
 * triggers a single driver initialization on its BaseAudioLabViewModel once the control has
 * loaded.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessorySpeakerViperAudioLabControl.xaml
    /// </summary>
    public partial class AccessorySpeakerViperAudioLabControl : UserControl
    {
        public AccessorySpeakerViperAudioLabControl()
        {
            InitializeComponent();
            // The handler is attached here because the bound view model can be read through
            // DataContext only after the control joins the tree.
            this.Loaded += AccessorySpeakerViperAudioLabControl_Loaded;
        }

        private void AccessorySpeakerViperAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Self-unsubscribing keeps SetDriverInitialize to one call per control, though WPF may
            // raise Loaded repeatedly. A DataContext that is not a BaseAudioLabViewModel makes the
            // cast return null and the call throw.
            this.Loaded -= AccessorySpeakerViperAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
