// Stands in for the frame decoding and timing of the animated GIF packages (XamlAnimatedGif,
// WpfAnimatedGif). Decodes the GIF with WPF's GifBitmapDecoder, composes each frame onto the full
// logical screen (frame offsets and disposal methods), and shows the frames in an Image one after
// another with a DispatcherTimer.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GifAnimation
{
    internal sealed class GifAnimator
    {
        private readonly Image _image;
        private readonly List<BitmapSource> _frames = new List<BitmapSource>();
        private readonly List<TimeSpan> _delays = new List<TimeSpan>();
        private readonly DispatcherTimer _timer;
        private RepeatBehavior _repeat;
        private int _index;
        private int _loops;
        private TimeSpan _elapsed;
        private bool _paused;
        private bool _stopped;

        public GifAnimator(Image image, BitmapDecoder decoder, RepeatBehavior repeatBehavior)
        {
            _image = image;
            _repeat = repeatBehavior;
            Compose(decoder);
            _image.Source = _frames.Count > 0 ? _frames[0] : null;
            _timer = new DispatcherTimer(DispatcherPriority.Render, image.Dispatcher);
            _timer.Tick += OnTick;
            _image.Unloaded += OnUnloaded;
            _image.Loaded += OnLoaded;
            Play();
        }

        public static BitmapDecoder Decode(Uri uri)
        {
            return BitmapDecoder.Create(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        }

        public RepeatBehavior RepeatBehavior
        {
            set
            {
                _repeat = value;
                _loops = 0;
                _elapsed = TimeSpan.Zero;
            }
        }

        public void Play()
        {
            _paused = false;
            if (!_stopped && _frames.Count > 1)
            {
                _timer.Interval = _delays[_index];
                _timer.Start();
            }
        }

        public void Pause()
        {
            _paused = true;
            _timer.Stop();
        }

        /// <summary>Stops for good and lets go of the Image.</summary>
        public void Stop()
        {
            _stopped = true;
            _timer.Stop();
            _timer.Tick -= OnTick;
            _image.Unloaded -= OnUnloaded;
            _image.Loaded -= OnLoaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e) => _timer.Stop();

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!_paused)
            {
                Play();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            _elapsed += _delays[_index];
            int next = _index + 1;
            if (next >= _frames.Count)
            {
                _loops++;
                if (_repeat.HasCount && _loops >= _repeat.Count)
                {
                    _timer.Stop();
                    return;
                }
                next = 0;
            }
            if (_repeat.HasDuration && _elapsed >= _repeat.Duration)
            {
                _timer.Stop();
                return;
            }
            _index = next;
            _image.Source = _frames[_index];
            _timer.Interval = _delays[_index];
        }

        private void Compose(BitmapDecoder decoder)
        {
            var frames = decoder.Frames;
            if (frames.Count == 0)
            {
                return;
            }
            int width = ReadInt(decoder.Metadata as BitmapMetadata, "/logscrdesc/Width", frames[0].PixelWidth);
            int height = ReadInt(decoder.Metadata as BitmapMetadata, "/logscrdesc/Height", frames[0].PixelHeight);
            var screen = new Rect(0, 0, width, height);
            BitmapSource background = null;
            foreach (var frame in frames)
            {
                var metadata = frame.Metadata as BitmapMetadata;
                var area = new Rect(
                    ReadInt(metadata, "/imgdesc/Left", 0),
                    ReadInt(metadata, "/imgdesc/Top", 0),
                    ReadInt(metadata, "/imgdesc/Width", frame.PixelWidth),
                    ReadInt(metadata, "/imgdesc/Height", frame.PixelHeight));
                int delay = ReadInt(metadata, "/grctlext/Delay", 10);
                int disposal = ReadInt(metadata, "/grctlext/Disposal", 0);

                var composed = Render(width, height, dc =>
                {
                    if (background != null)
                    {
                        dc.DrawImage(background, screen);
                    }
                    dc.DrawImage(frame, area);
                });
                _frames.Add(composed);
                // GIF delays are in hundredths of a second; 0 or 1 is shown as 100 ms, as browsers do.
                _delays.Add(TimeSpan.FromMilliseconds(delay <= 1 ? 100 : delay * 10));

                if (disposal == 2)
                {
                    var before = background;
                    background = Render(width, height, dc =>
                    {
                        if (before != null)
                        {
                            dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(screen), new RectangleGeometry(area)));
                            dc.DrawImage(before, screen);
                            dc.Pop();
                        }
                    });
                }
                else if (disposal != 3)
                {
                    background = composed;
                }
            }
        }

        private static BitmapSource Render(int width, int height, Action<DrawingContext> draw)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                draw(dc);
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private static int ReadInt(BitmapMetadata metadata, string query, int fallback)
        {
            try
            {
                var value = metadata?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
