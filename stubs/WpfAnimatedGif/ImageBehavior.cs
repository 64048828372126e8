// Stands in for WpfAnimatedGif.ImageBehavior and ImageAnimationController (WpfAnimatedGif
// package): setting AnimatedSource on an Image shows that image and, for a GIF, animates its
// frames; GetAnimationController gives Play/Pause for the running animation (null when none).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using GifAnimation;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]
[assembly: XmlnsPrefix("http://wpfanimatedgif.codeplex.com", "gif")]

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty =
            DependencyProperty.RegisterAttached("AnimatedSource", typeof(ImageSource), typeof(ImageBehavior),
                new PropertyMetadata(null, OnAnimatedSourceChanged));

        private static readonly DependencyProperty AnimationControllerProperty =
            DependencyProperty.RegisterAttached("AnimationController", typeof(ImageAnimationController), typeof(ImageBehavior));

        public static ImageSource GetAnimatedSource(Image obj)
        {
            return (ImageSource)obj.GetValue(AnimatedSourceProperty);
        }

        public static void SetAnimatedSource(Image obj, ImageSource value)
        {
            obj.SetValue(AnimatedSourceProperty, value);
        }

        public static ImageAnimationController GetAnimationController(Image imageControl)
        {
            return (ImageAnimationController)imageControl.GetValue(AnimationControllerProperty);
        }

        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Image image))
            {
                return;
            }
            GetAnimationController(image)?.Dispose();
            image.ClearValue(AnimationControllerProperty);
            var source = e.NewValue as ImageSource;
            image.Source = source;
            var decoder = GetDecoder(source);
            if (decoder is GifBitmapDecoder && decoder.Frames.Count > 1)
            {
                var animator = new GifAnimator(image, decoder, RepeatBehavior.Forever);
                image.SetValue(AnimationControllerProperty, new ImageAnimationController(animator));
            }
        }

        private static BitmapDecoder GetDecoder(ImageSource source)
        {
            try
            {
                switch (source)
                {
                    case BitmapFrame frame when frame.Decoder != null:
                        return frame.Decoder;
                    case BitmapImage bitmap when bitmap.UriSource != null:
                        var uri = bitmap.UriSource.IsAbsoluteUri || bitmap.BaseUri == null
                            ? bitmap.UriSource
                            : new Uri(bitmap.BaseUri, bitmap.UriSource);
                        return GifAnimator.Decode(uri);
                    case BitmapImage bitmap when bitmap.StreamSource != null:
                        bitmap.StreamSource.Position = 0;
                        return BitmapDecoder.Create(bitmap.StreamSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                }
            }
            catch (Exception)
            {
                // Not decodable as an animation: the image stays as a still picture.
            }
            return null;
        }
    }

    public class ImageAnimationController : IDisposable
    {
        private readonly GifAnimator _animator;

        internal ImageAnimationController(GifAnimator animator)
        {
            _animator = animator;
        }

        public void Play() => _animator.Play();

        public void Pause() => _animator.Pause();

        public void Dispose() => _animator.Stop();
    }
}
