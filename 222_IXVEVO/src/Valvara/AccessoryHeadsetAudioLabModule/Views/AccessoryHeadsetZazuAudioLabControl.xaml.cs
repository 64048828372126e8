/*
 * Code-behind for the Zazu audio lab view. It fills its content area with a fresh ZazuV2UI and, on
 * first load, asks its BaseAudioLabViewModel to initialize the driver.
 */
using IXVEVO.Omen.AccessoryHeadsetAudioLabModule.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.AccessoryHeadsetAudioLabModule.Views
{
    /// <summary>
    /// Interaction logic for AccessoryHeadsetZazuAudioLabControl.xaml
    /// </summary>
    public partial class AccessoryHeadsetZazuAudioLabControl : UserControl
    {
        public AccessoryHeadsetZazuAudioLabControl()
        {
            InitializeComponent();
            // Each instance gets its own ZazuV2UI in the ZazuContent slot. ZazuContent exists only
            // after InitializeComponent has run, so this line must follow it.
            ZazuContent.Content = new ZazuV2UI();
            this.Loaded += AccessoryHeadsetZazuAudioLabControl_Loaded;
        }

        private void AccessoryHeadsetZazuAudioLabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching before the call keeps driver initialization to the first Loaded event,
            // even if the view is later removed and re-added. The cast requires a
            // BaseAudioLabViewModel DataContext.
            this.Loaded -= AccessoryHeadsetZazuAudioLabControl_Loaded;
            (this.DataContext as BaseAudioLabViewModel).SetDriverInitialize();
        }
    }
}
