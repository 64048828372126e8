using IXVEVO.UnifiedLogin.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
        /// <summary>
        /// Interaction logic for HPLoginProgress.xaml
        /// </summary>
        public partial class HPLoginProgress : UserControl
        {
            public HPLoginProgress()
            {
                InitializeComponent();
            }

            /// <summary>
            /// The loader image URI comes from an application resource and is read on each Loaded;
            /// FindResource throws if that key is absent.
            /// </summary>
            private void ProgressModalUserControl_Loaded(object sender, RoutedEventArgs e)
            {
                // assigning source and Repeat behavior to Image when it is Loaded
                AnimationBehavior.SetSourceUri(ProgressImage, new Uri(Application.Current.FindResource("Unified_OCCLoaderGif").ToString()));
                AnimationBehavior.SetRepeatBehavior(ProgressImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
            }
        }
}
