/*
 * Region view whose load handler points its save spinner at a loader GIF inside this assembly and
 * loops it forever.
 */
using System;
using System.Windows;
using XamlAnimatedGif;

namespace IXVEVO.UnifiedLogin.Views
{
    public partial class BlockUserModal : System.Windows.Controls.UserControl
    {
        public BlockUserModal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses a fixed pack URI instead of the Unified_OCCLoaderGif resource, so the GIF shown
        /// here does not depend on that resource key.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set and configure animated GIF in View.
            AnimationBehavior.SetSourceUri(BlockModalSaveSpinnerImage, new Uri($"pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/OCCloader.gif"));
            AnimationBehavior.SetRepeatBehavior(BlockModalSaveSpinnerImage, System.Windows.Media.Animation.RepeatBehavior.Forever);
        }
    }
}
