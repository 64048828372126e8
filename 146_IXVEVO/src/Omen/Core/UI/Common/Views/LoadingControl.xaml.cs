/*
 * Shows a loading animation: on Loaded it points LoaderGIF at the OCCLoaderGif application
 * resource, and resets it once the main grid is collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Common.Utilities;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for LoadingControl.xaml
/// </summary>
public partial class LoadingControl : UserControl
{
    /// <summary>
    /// Static, so it is shared by every LoadingControl; when false, Loaded leaves the GIF unset.
    /// </summary>
    public static bool bAnimation = true;

    public DispatcherTimer _timer;

    public LoadingControl()
    {
        InitializeComponent();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (bAnimation)
        {
            XamlAnimatedGifHelper.SetAnimatedGifUrl(
                LoaderGIF,
                Application.Current.FindResource("OCCLoaderGif").ToString()
            );
        }
    }

    private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Checks MainGrid's own Visibility, not the event's value; reset failures are ignored.
        if (MainGrid.Visibility == Visibility.Collapsed)
        {
            try
            {
                XamlAnimatedGifHelper.ResetAnimateGifUrl(LoaderGIF);
            }
            catch
            {
            }
        }
    }
}
