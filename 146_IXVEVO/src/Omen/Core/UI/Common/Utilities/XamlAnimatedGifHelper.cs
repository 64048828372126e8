/*
 * Starts and stops endlessly repeating GIF animation on WPF Image controls through
 * XamlAnimatedGif.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using XamlAnimatedGif;

namespace IXVEVO.Omen.Core.UI.Common.Utilities
{
    public static class XamlAnimatedGifHelper
    {
        public static void SetAnimatedGifUrl(Image image, string url)
        {
            // The Uri constructor needs an absolute URI string, and a relative one throws.
            AnimationBehavior.SetSourceUri(image, new Uri(url));
            AnimationBehavior.SetRepeatBehavior(image, RepeatBehavior.Forever);
        }

        /// <summary>
        /// Setting the source URI to null detaches the GIF from the image.
        /// </summary>
        public static void ResetAnimateGifUrl(Image image)
        {
            // XamlAnimatedGif binding with imagesource, it will keeps animation when images change.
            AnimationBehavior.SetSourceUri(image, null);
        }
    }
}
