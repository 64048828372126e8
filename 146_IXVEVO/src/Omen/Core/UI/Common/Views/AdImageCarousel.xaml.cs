/*
 * Shows a list of ad images and YouTube links, with a large preview of the selected entry and
 * left/right buttons to step through the list. Assigning DefaultImage or Images runs property
 * callbacks that replace the list's ItemsSource and then re-coerce CarouselVisibility, whose
 * coercion hides the list and buttons when needed. On Loaded, a Chromium browser is created only
 * if some entry contains "youtube.com"; if that setup throws, those entries are removed. Each
 * selection change loads either the embed URL into the browser or the image into SelectedImage,
 * then updates which scroll buttons show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using IXVEVO.Omen.Core.UI.Browser.Controls;
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using IXVEVO.Omen.Core.UI.Browser.Utilities;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for AdImageCarousel.xaml
    /// </summary>
    public partial class AdImageCarousel : UserControl
    {
        public static readonly DependencyProperty DefaultImageProperty =
            DependencyProperty.Register(nameof(DefaultImage), typeof(string), typeof(AdImageCarousel), new PropertyMetadata(string.Empty, OnDefaultImageChanged));

        public string DefaultImage
        {
            get => (string) GetValue(DefaultImageProperty);
            set => SetValue(DefaultImageProperty, value);
        }

        private static void OnDefaultImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (AdImageCarousel) d;
            var image = (string) e.NewValue;

            // A non-empty default replaces the list with just that image and selects it, so
            // something shows before Images arrives.
            if (!string.IsNullOrEmpty(image))
            {
                control.AdImages.ItemsSource = new List<string>() { image };
                control.AdImages.SelectedIndex = 0;
            }

            var images = control.Images;

            // Re-coercing Images runs CoerceImagesProperty on its current value, which makes
            // Images the ItemsSource again in place of the default and re-coerces visibility;
            // otherwise only visibility is re-evaluated.
            if (string.IsNullOrEmpty(image) || (images != null && images.Count > 0))
            {
                control.CoerceValue(ImagesProperty);
            }
            else
            {
                control.CoerceValue(CarouselVisibilityProperty);
            }
        }

        public static readonly DependencyProperty ImagesProperty =
            DependencyProperty.Register(nameof(Images), typeof(IList<string>), typeof(AdImageCarousel), new PropertyMetadata(new List<string>(), null, CoerceImagesProperty));

        public IList<string> Images
        {
            get => (IList<string>) GetValue(ImagesProperty);
            set => SetValue(ImagesProperty, value);
        }

        /// <summary>
        /// Coercion is used for its side effects: the value is returned unchanged, but a non-null
        /// list becomes the ItemsSource and visibility is recomputed against the new item count.
        /// </summary>
        private static object CoerceImagesProperty(DependencyObject d, object baseValue)
        {
            var control = (AdImageCarousel) d;
            var images = (IList<string>) baseValue;

            if (images != null)
            {
                control.AdImages.ItemsSource = images;

                control.CoerceValue(CarouselVisibilityProperty);
            }

            return images;
        }

        public static readonly DependencyProperty CarouselVisibilityProperty =
            DependencyProperty.Register(nameof(CarouselVisibility), typeof(Visibility), typeof(AdImageCarousel), new PropertyMetadata(Visibility.Visible, null, CoerceCarouselVisibility));

        public Visibility CarouselVisibility
        {
            get => (Visibility) GetValue(CarouselVisibilityProperty);
            set => SetValue(CarouselVisibilityProperty, value);
        }

        /// <summary>
        /// Returns the requested value unchanged but sets the children directly; with exactly one
        /// item the thumbnail list and both buttons collapse even when Visible was requested, so a
        /// single image shows only in the preview.
        /// </summary>
        private static object CoerceCarouselVisibility(DependencyObject d, object baseValue)
        {
            var control = (AdImageCarousel) d;
            var visibility = (Visibility) baseValue;

            control.AdImages.Visibility = visibility;

            if (visibility == Visibility.Hidden || visibility == Visibility.Collapsed)
            {
                control.LeftScroll.Visibility = Visibility.Collapsed;
                control.RightScroll.Visibility = Visibility.Collapsed;
            }
            else if (control.AdImages.Items.Count == 1)
            {
                control.AdImages.Visibility = Visibility.Collapsed;
                control.LeftScroll.Visibility = Visibility.Collapsed;
                control.RightScroll.Visibility = Visibility.Collapsed;
            }
            else
            {
                control.AdImages.Visibility = Visibility.Visible;
            }

            return visibility;
        }

        private readonly string BLANK_HTML = @"<html><body style=""background-color:#181818;""></body></html>";
        private readonly string YOUTUBE_EMBED_BASE = @"https://www.youtube.com/embed";
        private readonly string YOUTUBE_EMBED_URL = @"https://www.youtube.com/embed/{0}?fs=0&modestbranding=1&rel=0";
        private readonly string YOUTUBE = @"youtube.com";

        private HPChromiumControl browser;

        public AdImageCarousel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Steps one entry back and scrolls it into view; the buttons are only shown by
        /// SetScrollButtonVisbility where a neighbour exists.
        /// </summary>
        private void LeftScroll_Click(object sender, RoutedEventArgs e)
        {
            AdImages.Focus();

            var nextIndex = AdImages.SelectedIndex - 1;

            AdImages.SelectedItem = AdImages.Items[nextIndex];
            AdImages.ScrollIntoView(AdImages.SelectedItem);
        }

        private void RightScroll_Click(object sender, RoutedEventArgs e)
        {
            AdImages.Focus();

            var nextIndex = AdImages.SelectedIndex + 1;
            AdImages.SelectedItem = AdImages.Items[nextIndex];
            AdImages.ScrollIntoView(AdImages.SelectedItem);
        }

        /// <summary>
        /// Choosing a YouTube entry loads its embed URL and shows the video border; any other entry
        /// first loads a blank page, which replaces any playing video, then shows the image.
        /// </summary>
        private void AdImages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var uri = (string) AdImages.SelectedItem;

            if (string.IsNullOrEmpty(uri))
            {
                return;
            }

            if (uri.Contains(YOUTUBE))
            {
                // The video id is dropped into the {0} slot of YOUTUBE_EMBED_URL.
                var vid = YoutubeVideoId(uri);
                var url = string.Format(YOUTUBE_EMBED_URL, vid);

                browser?.Load(url);
                VideoBorder.Visibility = Visibility.Visible;
                ImageBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                browser?.LoadHtml(BLANK_HTML);

                SelectedImage.ImageUrl = (string) AdImages.SelectedItem;

                VideoBorder.Visibility = Visibility.Collapsed;
                ImageBorder.Visibility = Visibility.Visible;
            }

            SetScrollButtonVisbility(AdImages.SelectedIndex);
        }

        /// <summary>
        /// With three items, index 0 shows only the right button, index 2 only the left, and index
        /// 1 both. The single-entry check reads Images.Count, while the last-index check reads
        /// AdImages.Items.Count.
        /// </summary>
        private void SetScrollButtonVisbility(int selectedIndex)
        {
            if (Images.Count == 1)
            {
                LeftScroll.Visibility = Visibility.Collapsed;
                RightScroll.Visibility = Visibility.Collapsed;
            }
            else if (selectedIndex == 0)
            {
                LeftScroll.Visibility = Visibility.Collapsed;
                RightScroll.Visibility = Visibility.Visible;
            }
            else if (selectedIndex == AdImages.Items.Count - 1)
            {
                RightScroll.Visibility = Visibility.Collapsed;
                LeftScroll.Visibility = Visibility.Visible;
            }
            else
            {
                RightScroll.Visibility = Visibility.Visible;
                LeftScroll.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// A negative Delta (wheel turned toward the user) moves to the next entry. Marking the
        /// event handled stops the ScrollViewer from scrolling by itself.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                SelectNext();
            }
            else
            {
                SelectPrevious();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Unlike the button handlers, both wheel helpers bounds-check, so the wheel does nothing
        /// at either end.
        /// </summary>
        private void SelectPrevious()
        {
            AdImages.Focus();

            var nextIndex = AdImages.SelectedIndex - 1;

            if (nextIndex >= 0)
            {
                AdImages.SelectedItem = AdImages.Items[nextIndex];
                AdImages.ScrollIntoView(AdImages.SelectedItem);
            }
        }

        private void SelectNext()
        {
            AdImages.Focus();

            var nextIndex = AdImages.SelectedIndex + 1;

            if (nextIndex < AdImages.Items.Count)
            {
                AdImages.SelectedItem = AdImages.Items[nextIndex];
                AdImages.ScrollIntoView(AdImages.SelectedItem);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            browser?.Dispose();
        }

        /// <summary>
        /// With several items, selecting index 0 is queued at ContextIdle priority so it runs after
        /// higher-priority dispatcher work; a single item is selected at once.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!SetupBrowser())
            {
                RemoveVideoLinks();
            }

            if (AdImages.Items.Count > 1)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AdImages.SelectedIndex = 0;
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            else
            {
                AdImages.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes the text after "vi/" up to the last following "/", since ".*" is greedy; with no
        /// match the Value is an empty string.
        /// </summary>
        private string YoutubeVideoId(string url)
        {
            var id = Regex.Match(url, @"(?<=vi\/)(.*)(?=\/)").Value;

            return id;
        }

        /// <summary>
        /// Only absolute URIs with an http or https scheme pass; relative paths and other schemes
        /// return false.
        /// </summary>
        private bool IsHttpString(string uri)
        {
            Uri uriResult;
            return Uri.TryCreate(uri, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttps || uriResult.Scheme == Uri.UriSchemeHttp);
        }

        /// <summary>
        /// The browser is built only when some entry contains "youtube.com", so browser stays null
        /// otherwise, which is why calls on it use "?.". Navigations go through OnNavigation.
        /// </summary>
        private bool SetupBrowser()
        {
            var success = true;

            try
            {
                if (Images.Any(x => x.Contains(YOUTUBE)))
                {
                    this.browser = new HPChromiumControl
                    {
                        RequestHandler = new BeforeNavigationRequestHandler(new Func<string, bool>(this.OnNavigation)),
                        LifeSpanHandler = new HPBrowserLifeSpanHandler() as ILifeSpanHandler
                    };

                    VideoBorder.Child = browser;

                }
            }
            catch
            {
                // Any exception while building the browser is swallowed and reported as false,
                // which makes UserControl_Loaded strip the video entries.
                success = false;
            }

            return success;
        }

        private void RemoveVideoLinks()
        {
            // Works on a copy of the list's source and walks it backwards, so RemoveAt never
            // shifts an index that is still to be visited.
            var items = new List<string>(AdImages.Items.SourceCollection as IEnumerable<string>);

            for (var i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].Contains(YOUTUBE))
                {
                    items.RemoveAt(i);
                }
            }

            // Images is edited in place; the index only advances when nothing was removed, so two
            // adjacent video links are both dropped.
            for (var i = 0; i < Images.Count;)
            {
                if (Images[i].Contains(YOUTUBE))
                {
                    Images.RemoveAt(i);

                }
                else
                {
                    i++;
                }
            }

            AdImages.ItemsSource = items;
        }

        /// <summary>
        /// Returns true after handing an http(s) URL outside the embed base to the shell's default
        /// handler. Embed URLs and non-http URIs return false.
        /// </summary>
        internal bool OnNavigation(string uri)
        {
            if (!uri.StartsWith(YOUTUBE_EMBED_BASE) && IsHttpString(uri))
            {
                Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });

                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
