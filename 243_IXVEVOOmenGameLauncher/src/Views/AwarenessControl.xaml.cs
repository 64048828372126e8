/*
 * Runs two frame-by-frame arrow animations: 180 images per direction are loaded into lists, handed
 * to DownArrow and UpArrow, started by view-model events and stopped on unload.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using IXVEVO.Omen.GameLauncher.ViewModels;
using Application = System.Windows.Application;

namespace IXVEVO.Omen.GameLauncher.Views
{
    /// <summary>
    ///     Interaction logic for AwarenessControl.xaml
    /// </summary>
    public partial class AwarenessControl : UserControl
    {
        private readonly List<ImageSource> _downArrows = new List<ImageSource>();
        private readonly List<ImageSource> _upArrows = new List<ImageSource>();

        public AwarenessControl()
        {
            InitializeComponent();
            LoadImages();

            DownArrow.Interval = UpArrow.Interval = 20;

            DownArrow.ImageList = _downArrows;
            UpArrow.ImageList = _upArrows;

            // Handlers are attached only if DataContext already holds the view model when the
            // constructor runs; a DataContext assigned later gets none.
            if (DataContext is AwarenessControlViewModel vm)
            {
                // The down-arrow start goes through the application dispatcher, while the up-arrow
                // start runs on whichever thread raises its event.
                vm.StartDownArrowAnimation += (s, e) => { Application.Current.Dispatcher.Invoke(() => { DownArrow.Start(); }); };
                vm.StartUpArrowAnimation += (s, e) => { UpArrow.Start(); };
            }
        }

        private void LoadImages()
        {
            LoadImages(_downArrows, 180, "pack://application:,,,/IXVEVO.Omen.GameLauncher;component/Images/DownArrows/icon_game-time-down{0}.png");
            LoadImages(_upArrows, 180, "pack://application:,,,/IXVEVO.Omen.GameLauncher;component/Images/UpArrows/icon_game-time-up{0}.png");
        }

        private void LoadImages(List<ImageSource> list, int count, string format)
        {
            // Frame numbers are zero-padded to three digits, so a count of 180 yields URIs ending
            // in 000.png through 179.png.
            for (var i = 0; i < count; i++) list.Add(new BitmapImage(new System.Uri(string.Format(format, i.ToString("D3")))));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DownArrow.Stop();
            UpArrow.Stop();
        }
    }
}
