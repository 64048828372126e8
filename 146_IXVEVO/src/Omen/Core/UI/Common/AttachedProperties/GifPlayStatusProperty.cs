/*
 * Attached nullable GifPlayStatus for an Image that drives WpfAnimatedGif's animation controller.
 * Changing the value to Play or Pause calls the matching controller method. Null, or a target that
 * is not an Image, has no effect, and the static accessors ignore a null Image.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public class GifPlayStatusProperty
    {
        public static readonly DependencyProperty PlayStatusProperty =
            DependencyProperty.RegisterAttached("PlayStatus", typeof(GifPlayStatus?), typeof(GifPlayStatusProperty), new FrameworkPropertyMetadata(OnPlayStatusPropertyChange));

        private static void OnPlayStatusPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((d is Image))
            {
                var controller = ImageBehavior.GetAnimationController(d as Image);
                // There is no controller until an animation has been loaded for the image. A
                // status set before then is stored, but this callback applies nothing.
                if (controller == null)
                {
                    return;
                }
                var newValue = e.NewValue;
                // The pattern match rejects null, so clearing the status leaves the animation as
                // it is.
                if (newValue is GifPlayStatus status)
                {
                    // Any status other than Play or Pause is ignored.
                    switch (status)
                    {
                        case GifPlayStatus.Play:
                            controller.Play();
                            break;
                        case GifPlayStatus.Pause:
                            controller.Pause();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns null both for a null Image and for an Image that has never had a status set.
        /// </summary>
        public static GifPlayStatus? GetPlayStatus(Image img)
        {
            if (img == null)
            {
                return null;
            }
            return (GifPlayStatus?)img.GetValue(PlayStatusProperty);
        }
        public static void SetPlayStatus(Image img, GifPlayStatus? value)
        {
            if (img == null)
            {
                return;
            }
            img.SetValue(PlayStatusProperty, value);
        }
    }
}
