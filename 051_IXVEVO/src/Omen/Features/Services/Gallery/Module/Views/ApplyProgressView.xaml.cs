/*
 * Shows a progress view that sets an animated loader GIF on the loader element when the control
 * loads, and resets that animation when it unloads, so the GIF is only active while the view is in
 * the visual tree.
 */
using System.Windows;
using System.Windows.Controls;

using IXVEVO.Omen.Core.UI.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
    /// <summary>
    /// Interaction logic for ApplyProgressView.xaml
    /// </summary>
    public partial class ApplyProgressView : UserControl
    {
        public ApplyProgressView()
        {
            this.InitializeComponent();
        }

        // Display load gif on screen
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            XamlAnimatedGifHelper.SetAnimatedGifUrl(loader, "pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/OCC-loader.gif");
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            XamlAnimatedGifHelper.ResetAnimateGifUrl(loader);
        }
    }
}
