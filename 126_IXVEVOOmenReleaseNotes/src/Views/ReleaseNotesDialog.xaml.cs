/*
 * Hosts the release notes web page in a WebView2 browser inside the dialog window. The constructor
 * merges localized fonts and sizes the grid from the main window. It then builds the view model,
 * picks the initial tab, raises the screen-view event and prepares the browser. On load it
 * subscribes to theme, close and network events. UpdateUIForNetwork decides whether the browser,
 * the offline panel or the loader is visible. CloseAndDispose and Window_Unloaded undo the
 * subscriptions and dispose the browser. Only navigations whose address contains "releaseNotes"
 * stay in the control; other http or https links go to the default browser.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using IXVEVO.Omen.ReleaseNotes.Constants;
using IXVEVO.Omen.ReleaseNotes.Events;
using IXVEVO.Omen.ReleaseNotes.Models;
using IXVEVO.Omen.ReleaseNotes.Properties;
using IXVEVO.Omen.ReleaseNotes.Utilities;
using IXVEVO.Omen.ReleaseNotes.ViewModels;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

namespace IXVEVO.Omen.ReleaseNotes.Views
{
	[ExcludeFromCodeCoverage]
	public partial class ReleaseNotesDialog
	{
		/// <summary>
		/// Example: a main window 1000 pixels tall gives an 800-pixel release notes grid.
		/// </summary>
		private const double GRID_HEIGHT_SCALE = 0.8;
		private readonly ReleaseNotesEnvironment _environment;
		private readonly int _initialIndex;
		/// <summary>
		/// Indexed by tab index; 0 and 1 match the only values GetIndexFromAutoId returns.
		/// </summary>
		private readonly string[] _screenviews = new[] { "/ReleaseNotesOmen", "/ReleaseNotesLightStudio" };
		private string _currentScreen;
		/// <summary>
		/// Set by a failed navigation. UpdateUIForNetwork clears it and reloads once.
		/// </summary>
		private bool _lostConnection;
		private ReleaseNotesDialogViewModel ViewModel { get; }

		private ThemeSelector ThemeSelector { get; }

		public ReleaseNotesDialog(ReleaseNotesEnvironment environment, string appName, string callingSource)
		{
			_environment = environment;
			// manually load the localized dictionartyResource
			LocalizationUtility.LoadLocalizedResourceDictionary();
			InitializeComponent();
			// Requires Application.Current.MainWindow to be set when the dialog is constructed.
			ReleaseNotesGrid.Height = Application.Current.MainWindow.ActualHeight * GRID_HEIGHT_SCALE;
			ViewModel = new ReleaseNotesDialogViewModel(new RegistryHandler(appName), new ProcessHandler(), environment, callingSource);
			this.DataContext = ViewModel;
			ThemeSelector = new ThemeSelector(Resources);
			// This is the second call after the view model's constructor. The process name is the
			// same both times, so the link and the selected screen agree.
			_initialIndex = ViewModel.GetDefaultSelectedTabIndex();
			_currentScreen = _screenviews[_initialIndex];
			ReleaseNotesEvents.RaiseScreenViewChangedEvent(_currentScreen);
			SetupBrowser();
		}

		private void ChangeBrowserState(string controlName)
		{
			// Each child must be a FrameworkElement or the cast throws. Only the child whose Name
			// matches stays visible.
			foreach (var c in BrowserStatesGrid.Children)
			{
				((FrameworkElement)c).Visibility = ((FrameworkElement)c).Name == controlName
					? Visibility.Visible
					: Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Removes the three static event subscriptions so the closed dialog is no longer notified
		/// or referenced by them. It then disposes the browser, and setting DialogResult closes the
		/// window.
		/// </summary>
		private void CloseAndDispose()
		{
			ReleaseNotesEvents.CloseReleaseNotesEvent -= ReleaseNotesEvents_CloseReleaseNotesEvent;
			SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
			Networking.NetworkStateChanged -= NetworkAvailabilityChanged;
			Browser?.Dispose();
			DialogResult = false;
		}

		private void NetworkAvailabilityChanged(object sender, EventArgs e)
		{
			UpdateUIForNetwork();
		}

		private void OnCloseButton2Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;

			// The analytics action records whether the checkbox was set at close time.
			var action = ViewModel.DontShowChecked ? "DoNotShow" : "NA";
			ReleaseNotesEvents.RaiseReleaseNotesGaEvent(new ReleaseNotesAnalyticsEventArgs(
				"Close", action));
		}

		private void OnCloseButtonClick(object sender, MouseEventArgs e)
		{
			DialogResult = true;

			var action = ViewModel.DontShowChecked ? "DoNotShow" : "NA";
			ReleaseNotesEvents.RaiseReleaseNotesGaEvent(new ReleaseNotesAnalyticsEventArgs(
				"Close", action));
		}

		private void OnCloseButtonKeyUp(object sender, KeyEventArgs e)
		{
			//close the dialog on space or enter
			var key = e.Key;
			// The keyboard path closes the dialog without raising the close analytics event.
			if (key == Key.Space || key == Key.Return)
			{
				DialogResult = true;
			}
		}

		private void OnReleaseNotesSelectorClick(object sender, RoutedEventArgs e)
		{
			if (sender is RadioButton button)
			{
				var autoId = button.GetValue(AutomationProperties.AutomationIdProperty);
				// The automation id is mapped to a tab index, falling back to 0 for unknown ids.
				var index = ViewModel.GetIndexFromAutoId((string)autoId);
				var newScreen = _screenviews[index];
				if (string.IsNullOrEmpty(newScreen))
				{
					System.Console.WriteLine("Invalid screen view value");
					return;
				}

				// Clicking the tab already shown sends no script and raises no event.
				if (newScreen == _currentScreen)
				{
					return;
				}

				_currentScreen = newScreen;
				// The tab is switched by clicking the page's own button through script, not by
				// navigating.
				SwitchSelectedTabOnBrowser(index);
				ReleaseNotesEvents.RaiseScreenViewChangedEvent(newScreen);
			}
			else
			{
				System.Console.WriteLine("Invalid sender");
			}
		}

		private void OnViewOnWebLinkClick(object sender, RoutedEventArgs e)
		{
			// Uses the same environment-based subdomain choice as the view model's BrowserLink.
			var subDomain = (_environment == ReleaseNotesEnvironment.Production) ? "gaminghub" : "stg-gaminghub";
			Process.Start(new ProcessStartInfo($"https://{subDomain}.example/documents/whatsNew") { UseShellExecute = true });

			ReleaseNotesEvents.RaiseReleaseNotesGaEvent(new ReleaseNotesAnalyticsEventArgs(
				"ViewOnWeb", "NA"));
		}

		private void ReleaseNotesDialog_OnLoaded(object sender, RoutedEventArgs e)
		{
			// Each handler is removed before being added, so repeated Loaded events never
			// subscribe it twice.
			SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
			SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
			ReleaseNotesEvents.CloseReleaseNotesEvent -= ReleaseNotesEvents_CloseReleaseNotesEvent;
			ReleaseNotesEvents.CloseReleaseNotesEvent += ReleaseNotesEvents_CloseReleaseNotesEvent;
			Networking.NetworkStateChanged -= NetworkAvailabilityChanged;
			Networking.NetworkStateChanged += NetworkAvailabilityChanged;
			UpdateUIForNetwork();
			ThemeSelector.ApplyTheme();
		}

		private void ReleaseNotesEvents_CloseReleaseNotesEvent(object sender, EventArgs e)
		{
			CloseAndDispose();
		}

		private void SetupBrowser()
		{
			// CoreWebView2 exists only after initialization completes, so these settings and
			// handlers are attached here.
			Browser.CoreWebView2InitializationCompleted += (_, _) =>
			{
				Browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

				Browser.NavigationCompleted += (s, e) =>
				{
					// A failed navigation only sets the flag. The loader stays up until the next
					// UpdateUIForNetwork call reloads the page.
					if (!e.IsSuccess)
					{
						_lostConnection = true;
						return;
					}
					// Success stops the loader and the quips, then shows the browser.
					Loader.IsLoading = false;
					Quips.IsQuipsAnimating = false;
					UpdateUIForNetwork();
				};

				Browser.CoreWebView2.NewWindowRequested += (s, e) =>
				{
					// New-window requests are suppressed and routed to the default browser
					// instead.
					e.Handled = true;
					OpenInDefaultBrowser(e.Uri);
				};

				Browser.CoreWebView2.ProcessFailed += (s, e) =>
				{
					try
					{
						// - Application crash: dismiss the UI when the browser is crashed to prevent the user from being out of control.
						CloseAndDispose();
					}
					catch (Exception)
					{ }
				};
			};

			// This is attached immediately, so it also covers the first navigation to BrowserLink,
			// which contains "releaseNotes".
			Browser.NavigationStarting += (s, e) =>
			{
				// block any url with protocol http(s)://* from webview control
				// to open in popup with user default web browser
				if (e.Uri.Contains("releaseNotes"))
				{
					return;
				}
				e.Cancel = true; // block this navigation attempt
				OpenInDefaultBrowser(e.Uri); // send the request to the user default web browser
			};
		}

		private static void OpenInDefaultBrowser(string uri)
		{
			// Only absolute http or https addresses are launched; a "mailto:" address or a
			// relative path is ignored silently.
			if (Uri.TryCreate(uri, UriKind.Absolute, out var target) &&
				(target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
			{
				Process.Start(new ProcessStartInfo(target.AbsoluteUri) { UseShellExecute = true });
			}
		}

		private void SwitchSelectedTabOnBrowser(int index)
		{
			// The index selects the page's button by position. The script result isn't awaited.
			string script = $"document.querySelectorAll('#scroll-buttons button')[{index}].click()";
			Browser.ExecuteScriptAsync(script);
		}

		private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			ThemeSelector.ApplyTheme();
		}

		private void UpdateUIForNetwork()
		{
			// Runs through the application dispatcher so callers on any thread can update the
			// controls.
			Application.Current.Dispatcher.Invoke(() =>
			{
				var areTabsEnabled = true;
				// Order matters here. Once loading has finished the browser is shown even when
				// offline. While still loading offline, the offline panel shows and the tabs are
				// disabled. While loading online after a failure, the loader shows and the page
				// reloads once.
				if (!Loader.IsLoading)
				{
					ChangeBrowserState(nameof(Browser));
				}
				else if (!Networking.IsInternetAvailable)
				{
					ChangeBrowserState(nameof(NetworkUnavailableControl));
					areTabsEnabled = false;
				}
				else if (_lostConnection)
				{
					ChangeBrowserState(nameof(LoaderPanel));
					_lostConnection = false;
					Browser.Reload();
				}
				else if (Loader.IsLoading)
				{
					ChangeBrowserState(nameof(LoaderPanel));
				}
				else
				{
					ChangeBrowserState(nameof(Browser));
				}

				// Tabs are enabled in every case except the offline-while-loading case.
				foreach (var panel in ButtonsItemControl.Items)
					((ReleaseNoteButton)panel).IsEnabled = areTabsEnabled;
			});
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the window by any route runs the same cleanup.
			CloseAndDispose();
		}

		private void Window_Unloaded(object sender, RoutedEventArgs e)
		{
			// Repeats CloseAndDispose's cleanup without touching DialogResult, since the window is
			// already unloading.
			ReleaseNotesEvents.CloseReleaseNotesEvent -= ReleaseNotesEvents_CloseReleaseNotesEvent;
			SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
			Networking.NetworkStateChanged -= NetworkAvailabilityChanged;
			Browser?.Dispose();
		}
	}
}
