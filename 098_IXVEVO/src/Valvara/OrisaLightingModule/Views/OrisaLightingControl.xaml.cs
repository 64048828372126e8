/*
 * Code-behind that loads its markup and, on the first Loaded event only, calls Initialize when the
 * DataContext is an OrisaLightingControlViewModel.
 */
using IXVEVO.Omen.OrisaLightingModule.ViewModels;
using System.Windows.Controls;

namespace IXVEVO.Omen.OrisaLightingModule.Views
{
    /// <summary>
    /// OrisaLightingControl.xaml 的交互逻辑
    /// </summary>
    public partial class OrisaLightingControl : UserControl
    {
        public OrisaLightingControl()
        {
            InitializeComponent();
            Loaded += OrisaLightingControl_Loaded;
        }

        private void OrisaLightingControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // WPF raises Loaded on every re-entry into the visual tree, so unsubscribing keeps
            // Initialize to a single call.
            Loaded -= OrisaLightingControl_Loaded;
            if (DataContext is OrisaLightingControlViewModel)
                (DataContext as OrisaLightingControlViewModel).Initialize();
        }
    }
}
