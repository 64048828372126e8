/*
 * Shows the animated loader. When the control loads, it points its GIF image at the "OCCLoaderGif"
 * application resource and then checks the static bAnimation flag once a second. When the flag is
 * false, it clears the GIF and stops checking.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static IXVEVO.Omen.Core.UI.Common.Utilities.XamlAnimatedGifHelper;
using Prism.Modularity;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Common.Utilities;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Views
{
    /// <summary>
    /// Interaction logic for LoadingControl.xaml
    /// </summary>
    public partial class LoadingControl : UserControl
    {
        public DispatcherTimer _timer;

        public LoadingControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            StartGIF();
        }
        /// <summary>
        /// Static, so it is shared by every LoadingControl. Setting it false stops all loaders at
        /// their next tick, and no code here sets it back to true.
        /// </summary>
        public static bool bAnimation = true;
        public void StartGIF()
        {
            // FindResource throws if the resource key is missing, so the resource must be defined
            // at application level.
            XamlAnimatedGifHelper.SetAnimatedGifUrl(LoaderGIF, Application.Current.FindResource((object) "OCCLoaderGif").ToString());

            // Stops any earlier timer before creating a new one, so repeated Loaded events do not
            // leave several timers ticking.
            _timer?.Stop();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(1000);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }
        public void Timer_Tick(object sender, EventArgs e)
        {
            // Stops the timer first and restarts it only while bAnimation is true. The false
            // branch therefore ends polling for good.
            _timer.Stop();
            if (bAnimation == false)
            {
                XamlAnimatedGifHelper.ResetAnimateGifUrl(LoaderGIF);
                return;
            }
            else
            {
                _timer.Start();
            }
        }
    }
}
