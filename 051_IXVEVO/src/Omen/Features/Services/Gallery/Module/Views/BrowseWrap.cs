using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Browser.Controls;
using IXVEVO.Omen.Core.UI.Browser.Utilities;
using IXVEVO.Omen.Core.Utilities;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Views
{
	/// <summary>
	/// Control explicitly for browsing web urls with UserControl directly
	/// <remarks>Contains click handler for Analytics calls on this control</remarks>
	/// </summary>
	public partial class BrowseWrap : UserControl
	{

		#region Dependency Properties
		public static readonly DependencyProperty CodeNameProperty = DependencyProperty.Register(
			nameof(CodeName),
			typeof(string),
			typeof(BrowseWrap),
			new PropertyMetadata(string.Empty));

		public string CodeName
		{
			get => (string)GetValue(CodeNameProperty);
			set => SetValue(CodeNameProperty, value);
		}

		public static readonly DependencyProperty UrlProperty = DependencyProperty.Register(
			nameof(Url),
			typeof(string),
			typeof(BrowseWrap),
			new PropertyMetadata(string.Empty, OnUrlChanged));

		public string Url
		{
			get => (string)GetValue(UrlProperty);
			set => SetValue(UrlProperty, value);
		}
		#endregion

		/// <summary>
		/// The browser control is a static field shared by every BrowseWrap. A Url change
		/// disposes only the control shown by the instance whose Url changed.
		/// </summary>
		private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BrowseWrap browseWrap = (BrowseWrap)d;
			(browseWrap.HeroChromiumControl.Content as HPChromiumControl)?.Dispose();
			string val = e.NewValue as string;

			// A null or non-YouTube value stops here, after the existing control has already been
			// disposed and removed.
			if (val == null || !val.Contains(YouTubeUtil.YOUTUBE))
			{
				browseWrap.HeroChromiumControl.Content = null;
				return;
			}

			// The URL is rebuilt from the video id alone using the muted autoplay embed template.
			// Anything else in the original URL is dropped.
			string videoID = YouTubeUtil.GetYouTubeVideoIdFromEmbed(val);
			val = YouTubeUtil.CreateUrl(YouTubeUtil.YOUTUBE_EMBED_URL_MUTE_AUTOPLAY, videoID);
			// Every navigation request from the browser passes through OnNavigation.
			HPChromiumControl = new HPChromiumControl(val)
			{
				RequestHandler = new BeforeNavigationRequestHandler(OnNavigation),
				LifeSpanHandler = new HPBrowserLifeSpanHandler()
			};

			browseWrap.HeroChromiumControl.Content = HPChromiumControl;
		}

		private static bool OnNavigation(string uri)
		{
			return YouTubeUtil.OnNavigationHelper(uri);
		}


		private static HPChromiumControl HPChromiumControl;
		public BrowseWrap()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Wired to PreviewMouseLeftButtonDown in the XAML. Handled stays false so the click still
		/// reaches the browser.
		/// </summary>
		private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			SharedAnalyticsCalls.TrackHomeVideoClicked(this.CodeName);
			e.Handled = false;
		}

	}
}
