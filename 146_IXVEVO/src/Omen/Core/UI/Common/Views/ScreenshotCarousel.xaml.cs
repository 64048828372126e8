/*
 * Shows a list of media URLs in a selectable strip named Screenshots, with one large preview. An
 * entry containing "youtube.com" plays in an embedded Chromium control, and any other entry is
 * shown as an image. The Images, DefaultImage and CarouselVisibility properties work through
 * coercion and change callbacks that write straight into the named elements. Images becomes the
 * strip's source, a non-empty DefaultImage replaces the strip with that one image, and the
 * visibility rule hides the strip when it holds a single item. Selection changes drive the preview
 * and the left and right buttons. If the browser cannot be set up on load, video entries are
 * dropped.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using IXVEVO.Omen.Core.UI.Browser.Controls;
using IXVEVO.Omen.Core.UI.Browser.Interfaces;
using IXVEVO.Omen.Core.UI.Browser.Utilities;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ScreenshotCarousel.xaml
    /// </summary>
    public partial class ScreenshotCarousel : UserControl
    {
        public static readonly DependencyProperty DefaultImageProperty =
            DependencyProperty.Register(nameof(DefaultImage), typeof(string), typeof(ScreenshotCarousel), new PropertyMetadata(string.Empty, OnDefaultImageChanged));

        /// <summary>
        /// The default is one List instance stored in the metadata and shared by every carousel
        /// that leaves Images unset.
        /// </summary>
        public static readonly DependencyProperty ImagesProperty =
            DependencyProperty.Register(nameof(Images), typeof(IList<string>), typeof(ScreenshotCarousel), new PropertyMetadata(new List<string>(), null, CoerceImagesProperty));

        public IList<string> Images
        {
            get => (IList<string>)GetValue(ImagesProperty);
            set => SetValue(ImagesProperty, value);
        }

        public static readonly DependencyProperty CarouselVisibilityProperty =
            DependencyProperty.Register(nameof(CarouselVisibility), typeof(Visibility), typeof(ScreenshotCarousel), new PropertyMetadata(Visibility.Visible, null, CoerceCarouselVisibility));

        public Visibility CarouselVisibility
        {
            get { return (Visibility)GetValue(CarouselVisibilityProperty); }
            set { SetValue(CarouselVisibilityProperty, value); }
        }

        public string DefaultImage
        {
            get => (string)GetValue(DefaultImageProperty);
            set => SetValue(DefaultImageProperty, value);
        }

        /// <summary>
        /// This will override the list of image URLs
        /// </summary>
        private static void OnDefaultImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var instance = (ScreenshotCarousel)d;
            var newValue = (string)e.NewValue;

            // A non-empty URL replaces only the strip's source and leaves Images untouched, which
            // is what lets clearing it bring the list back.
            if (!string.IsNullOrEmpty(newValue))
            {
                instance.Screenshots.ItemsSource = new List<string> { newValue };
                instance.Screenshots.SelectedIndex = 0;
            }
            // Re-coercion restores the item source from Images once the default image is cleared.
            else
            {
                instance.CoerceValue(ImagesProperty);
            }
        }

        private static object CoerceImagesProperty(DependencyObject d, object baseValue)
        {
            var screenshotCarouselInstance = (ScreenshotCarousel)d;
            var images = (IList<string>)baseValue;

            // Coercion is used for its side effects: the value comes back unchanged, and a null
            // list leaves the current source and selection as they were.
            if (images != null)
            {
                screenshotCarouselInstance.Screenshots.ItemsSource = images;
                // Visibility is re-coerced here because its single-item rule reads Items.Count,
                // which the new source has just changed.
                screenshotCarouselInstance.CoerceValue(CarouselVisibilityProperty);

                // Set first image selected
                if (images.Count > 0)
                {
                    screenshotCarouselInstance.Screenshots.SelectedIndex = 0;
                    screenshotCarouselInstance.Screenshots.SelectedItem = screenshotCarouselInstance.Screenshots.Items[0];
                    screenshotCarouselInstance.Screenshots.ScrollIntoView(screenshotCarouselInstance.Screenshots.SelectedItem);
                }
            }

            return images;
        }

        private static object CoerceCarouselVisibility(DependencyObject d, object baseValue)
        {
            var instance = (ScreenshotCarousel)d;
            var currentValue = (Visibility)baseValue;

            // The requested visibility is applied first and may be overridden below. The return
            // value is always the requested one, so CarouselVisibility can read Visible while the
            // strip is hidden.
            instance.Screenshots.Visibility = currentValue;

            if (currentValue == Visibility.Hidden || currentValue == Visibility.Collapsed)
            {
                instance.LeftScroll.Visibility = Visibility.Hidden;
                instance.RightScroll.Visibility = Visibility.Hidden;
            }
            else if (instance.Screenshots.Items.Count == 1)
            {
                // With exactly one item the strip and both buttons are hidden even when Visible
                // was requested. With several items the buttons are left to
                // SetScrollButtonVisibility.
                instance.Screenshots.Visibility = Visibility.Hidden;

                instance.LeftScroll.Visibility = Visibility.Hidden;
                instance.RightScroll.Visibility = Visibility.Hidden;
            }
            else
            {
                instance.Screenshots.Visibility = Visibility.Visible;
            }

            return currentValue;
        }

        private HPChromiumControl browser;
        private readonly string BLANK_HTML = "<html><body style=\"background-color:#181818;\"></body></html>";
        private readonly string YOUTUBE_EMBED_BASE = "https://www.youtube.com/embed";
        /// <summary>
        /// {0} receives the id extracted by YoutubeVideoId.
        /// </summary>
        private readonly string YOUTUBE_EMBED_URL = "https://www.youtube.com/embed/{0}?fs=0&modestbranding=1&rel=0";
        /// <summary>
        /// A URL containing this substring anywhere is treated as a video, both on selection and
        /// when filtering.
        /// </summary>
        private readonly string YOUTUBE = "youtube.com";

        public ScreenshotCarousel()
        {
            InitializeComponent();
        }

        private void LeftScroll_Click(object sender, RoutedEventArgs e)
        {
            Screenshots.Focus();

            // Unlike the wheel path, this has no range check; it relies on
            // SetScrollButtonVisibility collapsing the left button on the first item and the right
            // one on the last.
            var index = Screenshots.SelectedIndex - 1;
            Screenshots.SelectedItem = Screenshots.Items[index];
            Screenshots.ScrollIntoView(Screenshots.SelectedItem);
        }

        private void RightScroll_Click(object sender, RoutedEventArgs e)
        {
            Screenshots.Focus();

            var index = Screenshots.SelectedIndex + 1;
            Screenshots.SelectedItem = Screenshots.Items[index];
            Screenshots.ScrollIntoView(Screenshots.SelectedItem);
        }

        private void Screenshots_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var value = (string)Screenshots.SelectedItem;

            // A null or empty selection, such as while the source is being swapped, leaves the
            // preview as it is.
            if (string.IsNullOrEmpty(value)) return;

            if (value.Contains(YOUTUBE))
            {
                string youtubeControlID = YoutubeVideoId(value);
                string embed = string.Format(YOUTUBE_EMBED_URL, youtubeControlID);

                // The browser is normally created on load when Images holds a video; this lazy
                // path covers a video that arrives later, for example in a new Images list.
                if (browser == null)
                {
                    SetBrowser();
                }
                browser?.Load(embed);

                VideoBorder.Visibility = Visibility.Visible;
                ImageBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Loading the blank page replaces any video page still open in the browser before
                // the image preview is shown.
                browser?.LoadHtml(BLANK_HTML);
                SelectedImage.ImageUrl = (string)Screenshots.SelectedItem;

                VideoBorder.Visibility = Visibility.Collapsed;
                ImageBorder.Visibility = Visibility.Visible;
            }

            SetScrollButtonVisibility(Screenshots.SelectedIndex);
        }

        private void SetBrowser()
        {
            // Every navigation decision is routed to OnNavigation, and the control replaces
            // whatever VideoBorder held.
            browser = new HPChromiumControl()
            {
                RequestHandler = new BeforeNavigationRequestHandler(OnNavigation),
                LifeSpanHandler = new HPBrowserLifeSpanHandler()
            };
            VideoBorder.Child = browser;
        }

        private void SetScrollButtonVisibility(int selectedIndex)
        {
            // Any DefaultImage other than string.Empty hides both buttons, null included, since
            // the test is not IsNullOrEmpty. With 4 items, index 0 shows only the right button,
            // index 3 only the left, and index 1 or 2 both.
            if (Screenshots.Items.Count == 1 || DefaultImage != string.Empty)
            {
                LeftScroll.Visibility = Visibility.Collapsed;
                RightScroll.Visibility = Visibility.Collapsed;
            }
            else if (selectedIndex == 0)
            {
                LeftScroll.Visibility = Visibility.Collapsed;
                RightScroll.Visibility = Visibility.Visible;
            }
            else if (selectedIndex == Screenshots.Items.Count - 1)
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

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel down (negative Delta) moves to the next item and wheel up to the previous;
            // both stop at the ends.
            if (e.Delta < 0)
            {
                SelectNext();
            }
            else
            {
                SelectPrevious();
            }

            // Handling the event keeps the ScrollViewer from also scrolling its content.
            e.Handled = true;
        }

        private void SelectPrevious()
        {
            Screenshots.Focus();

            var index = Screenshots.SelectedIndex - 1;
            if (index >= 0)
            {
                Screenshots.SelectedItem = Screenshots.Items[index];
                Screenshots.ScrollIntoView(Screenshots.SelectedItem);
            }
        }

        private void SelectNext()
        {
            Screenshots.Focus();

            var index = Screenshots.SelectedIndex + 1;
            if (index < Screenshots.Items.Count)
            {
                Screenshots.SelectedItem = Screenshots.Items[index];
                Screenshots.ScrollIntoView(Screenshots.SelectedItem);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            browser?.Dispose();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // On failure every video entry is dropped, so none can be selected for a browser that
            // could not be created.
            if (!SetupBrowser())
            {
                RemoveVideoLinks();
            }

            // Select the first item on the DispatcherPriority.ContextIdle to ensure all Loaded events have
            // been processed first -- so that the browser and listview have a chance to fully load.
            if (Screenshots.Items.Count > 1)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Screenshots.SelectedIndex = 0;
                }), DispatcherPriority.ContextIdle, null);
            }
            else
            {
                Screenshots.SelectedIndex = 0;
            }
        }
        private string YoutubeVideoId(string url)
        {
            // The greedy group takes everything after the first "vi/" up to the last later "/", so
            // ".../vi/abc123/0.jpg" gives "abc123". A URL without "vi/" gives an empty string, and
            // the embed URL is then built with an empty id.
            string result = Regex.Match(url, @"(?<=vi\/)(.*)(?=\/)").Value;
            return result;
        }

        private bool IsHttpString(string uri)
        {
            bool isValidUri = Uri.TryCreate(uri, UriKind.Absolute, out Uri uriResult);

            // Only absolute http or https URIs pass; relative paths and other schemes return
            // false.
            return isValidUri && (uriResult.Scheme == Uri.UriSchemeHttps || uriResult.Scheme == Uri.UriSchemeHttp);
        }

        private bool SetupBrowser()
        {
            var result = true;
            try
            {
                // Any exception, including one from a null Images or from building the Chromium
                // control, becomes a false result.
                if (Images.Where(x => x.Contains(YOUTUBE)).Any())
                {
                    SetBrowser();
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        private void RemoveVideoLinks()
        {
            // Works on a copy of the strip's current source, walking backwards so each RemoveAt
            // cannot shift an entry not yet visited.
            List<string> screenshotData = new List<string>(Screenshots.Items.SourceCollection as IEnumerable<string>);
            for (int i = screenshotData.Count - 1; i >= 0; i--)
            {
                if (screenshotData[i] != null && screenshotData[i].Contains(YOUTUBE))
                {
                    screenshotData.RemoveAt(i);
                }
            }

            // Images is edited in place, so no coercion runs. The index advances only when nothing
            // was removed, so consecutive video entries are all caught.
            for (int i = 0; Images != null && i < Images.Count;)
            {
                if (Images[i] != null && Images[i].Contains(YOUTUBE))
                {
                    Images.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // Assigning the filtered copy last makes the strip show it regardless of how Images
            // was shared.
            Screenshots.ItemsSource = screenshotData;
        }

        // HPChromiumControl default behavior is to display its own window
        //   for link requests, which hijacks the requested URL.
        internal bool OnNavigation(string uri)
        {
            // Embed URLs and non-http addresses return false. Any other http or https URL is
            // handed to the shell with UseShellExecute so the system's default handler opens it.
            if (!uri.StartsWith(YOUTUBE_EMBED_BASE))
            {
                if (IsHttpString(uri))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri) { UseShellExecute = true });
                    return true; // default windows browser process captures the url, and displays it in its own window.
                }
            }
            return false;
        }
    }
}
