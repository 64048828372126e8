/*
 * Shows a rotating set of localized quips beside an animated loader image. When loaded, it
 * collects the quip strings from resources and hands them to the inner Quips element. It starts
 * their animation if Quiping is already true, and later changes to Quiping start or stop it.
 * Unloading stops the animation and clears the loader image's animation.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IXVEVO.Omen.Application.Foreground.App.Properties;

namespace IXVEVO.Omen.Application.Foreground.App.Views
{
    public partial class QuipsControl : UserControl
    {
        public static readonly DependencyProperty QuipingProperty = DependencyProperty.Register(
            nameof(Quiping), typeof(bool), typeof(QuipsControl),
            new PropertyMetadata(default(bool), OnQuipingChanged));
        private const string RESOURCE_NAME_BASE = "Quip";

        private readonly List<string> _quips = new List<string>();

        public QuipsControl()
        {
            InitializeComponent();
        }

        private void LoadQuips()
        {
            // Numbering starts at 1 and stops at the first missing name, so with Quip1, Quip2 and
            // Quip4 defined only the first two load.
            int i = 1;
            while (true)
            {
                string resourceString = Properties.Resources.ResourceManager.GetString($"{RESOURCE_NAME_BASE}{i}");
                i++;

                if (resourceString != null)
                {
                    _quips.Add(resourceString);
                }
                else
                {
                    break;
                }

            } 
        }

        public bool Quiping
        {
            get => (bool)GetValue(QuipingProperty);
            set => SetValue(QuipingProperty, value);
        }

        private static void OnQuipingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is QuipsControl control)
            {
                // The null check covers a change that arrives before the named Quips element
                // exists.
                if ((bool)e.NewValue)
                {
                    control.Quips?.StartAnimation();
                }
                else
                {
                    control.Quips?.StopAnimation();
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadQuips();
            Quips.Quips = _quips;
            // Quiping may have become true before the quips were assigned, so the animation is
            // also started here once they are in place.
            if (Quiping)
            {
                Quips.StartAnimation();
            }
            
            // The loader GIF's location comes from the QuipsLoader application resource, turned
            // into an absolute URI string.
            Core.UI.Common.Utilities.XamlAnimatedGifHelper.SetAnimatedGifUrl(loader, new System.Uri(System.Windows.Application.Current.FindResource("QuipsLoader").ToString()).AbsoluteUri);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Quips.StopAnimation();
            Core.UI.Common.Utilities.XamlAnimatedGifHelper.ResetAnimateGifUrl(loader);
        }
    }
}
