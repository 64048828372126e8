// Stands in for XamlAnimatedGif.AnimationBehavior (XamlAnimatedGif package): setting SourceUri on
// an Image loads the GIF and animates it; RepeatBehavior says how often it plays (unset: forever);
// a null SourceUri stops the animation and clears the Image.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GifAnimation;

namespace XamlAnimatedGif
{
    public static class AnimationBehavior
    {
        public static readonly DependencyProperty SourceUriProperty =
            DependencyProperty.RegisterAttached("SourceUri", typeof(Uri), typeof(AnimationBehavior),
                new PropertyMetadata(null, OnSourceUriChanged));

        public static readonly DependencyProperty RepeatBehaviorProperty =
            DependencyProperty.RegisterAttached("RepeatBehavior", typeof(RepeatBehavior), typeof(AnimationBehavior),
                new PropertyMetadata(RepeatBehavior.Forever, OnRepeatBehaviorChanged));

        private static readonly DependencyProperty AnimatorProperty =
            DependencyProperty.RegisterAttached("Animator", typeof(GifAnimator), typeof(AnimationBehavior));

        public static void SetSourceUri(Image image, Uri value)
        {
            image.SetValue(SourceUriProperty, value);
        }

        public static void SetRepeatBehavior(DependencyObject obj, RepeatBehavior value)
        {
            obj.SetValue(RepeatBehaviorProperty, value);
        }

        private static void OnSourceUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Image image))
            {
                return;
            }
            (image.GetValue(AnimatorProperty) as GifAnimator)?.Stop();
            image.ClearValue(AnimatorProperty);
            image.Source = null;
            if (e.NewValue is Uri uri)
            {
                try
                {
                    var animator = new GifAnimator(image, GifAnimator.Decode(uri), (RepeatBehavior)image.GetValue(RepeatBehaviorProperty));
                    image.SetValue(AnimatorProperty, animator);
                }
                catch (Exception)
                {
                    // As with the package, a GIF that cannot be loaded leaves the Image empty
                    // instead of failing the caller.
                }
            }
        }

        private static void OnRepeatBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d.GetValue(AnimatorProperty) is GifAnimator animator)
            {
                animator.RepeatBehavior = (RepeatBehavior)e.NewValue;
                animator.Play();
            }
        }
    }
}
