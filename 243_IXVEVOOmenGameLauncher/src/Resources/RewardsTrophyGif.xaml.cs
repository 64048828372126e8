/*
 * Shows an animated trophy GIF only while the IsRunning dependency property is true. Any change to
 * IsRunning makes the control visible or hidden. A change to true also points the TrophyGif
 * element at a GIF in the shared UI assembly and sets it to loop forever. A change to false only
 * hides the control and leaves the GIF source assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using XamlAnimatedGif;

namespace IXVEVO.Omen.GameLauncher.Resources
{

    public partial class RewardsTrophyGif : UserControl
    {
        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        /// <summary>
        /// Defaults to false, and the callback runs only when the value changes, so the control's
        /// visibility is left alone until IsRunning is first set.
        /// </summary>
        public static readonly DependencyProperty IsRunningProperty =
            DependencyProperty.Register("IsRunning", typeof(bool), typeof(RewardsTrophyGif), new PropertyMetadata(false, OnIsRunningChanged));


        private static void OnIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gifControl = (RewardsTrophyGif)d;

            // Hidden, not Collapsed, so the control keeps its layout space while it is not shown.
            gifControl.Visibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Hidden;

            if (((bool)e.NewValue))
            {
                AnimationBehavior.SetSourceUri(gifControl.TrophyGif, new Uri(@"pack://application:,,,/IXVEVO.Omen.Core.UI.Common;component/Assets/trophy-without-shadow.gif"));
                AnimationBehavior.SetRepeatBehavior(gifControl.TrophyGif, RepeatBehavior.Forever);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RewardsTrophyGif"/> class.
        /// </summary>
        public RewardsTrophyGif()
        {
            InitializeComponent();
        }
    }
}
