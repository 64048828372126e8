/*
 * Backs the release notes dialog. It takes the checkbox's starting state from the registry
 * handler's dialog opt-in flag. It builds the web page address from the default tab index, the
 * current culture name and a tick count. It hides the checkbox when opened by the shared settings
 * caller. Toggling DontShowChecked saves the choice through the registry handler and raises an
 * analytics event.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using IXVEVO.Omen.ReleaseNotes.Constants;
using IXVEVO.Omen.ReleaseNotes.Events;
using IXVEVO.Omen.ReleaseNotes.Models;
using IXVEVO.Omen.ReleaseNotes.Prism;
using IXVEVO.Omen.ReleaseNotes.Properties;
using IXVEVO.Omen.ReleaseNotes.Utilities;

namespace IXVEVO.Omen.ReleaseNotes.ViewModels
{
	public class ReleaseNotesDialogViewModel : BindableBase
	{
		private static string SharedSettingsCallerName => "SharedSettings";
		public DelegateCommand CheckboxClickCommand { get; set; }
		private readonly IRegistryHandler _registryHandler;
		private readonly IProcessHandler _processHandler;

		private bool _dontShowChecked;
		public bool DontShowChecked
		{
			get => _dontShowChecked;
			set
			{
				// The registry write and the analytics event run before SetProperty, so they
				// happen even when the value is unchanged.
				var configValue = value ? 1 : 0;
				var state = value ? "ON" : "OFF";
				_registryHandler.SetDialogOptIn(configValue);
				ReleaseNotesEvents.RaiseReleaseNotesGaEvent(new ReleaseNotesAnalyticsEventArgs(
					"DoNotShow", state));
				SetProperty(ref _dontShowChecked, value);
			}
		}


		public IReadOnlyList<ReleaseNoteButton> Buttons { get; } = new List<ReleaseNoteButton>()
		{
			new(Resources.GamingHub, "GamingHubButton"),
			new(Resources.LightStudio, "LightStudioButton")
		};

		private Visibility _showThisAgainCheckboxVisibility;
		public Visibility ShowThisAgainCheckboxVisibility
		{
			get => _showThisAgainCheckboxVisibility;
			set => SetProperty(ref _showThisAgainCheckboxVisibility, value);
		}

		private string _browserLink = string.Empty;
		public string BrowserLink
		{
			get => _browserLink;
			private set => SetProperty(ref _browserLink, value ?? string.Empty);
		}

		public ReleaseNotesDialogViewModel(IRegistryHandler registryHandler, IProcessHandler processHandler,
			ReleaseNotesEnvironment environment, string callingSource)
		{
			_registryHandler = registryHandler;
			_processHandler = processHandler;
			// Assigning the field skips the setter, so building the view model writes nothing to
			// the registry and raises no event.
			_dontShowChecked = !_registryHandler.GetDialogOptIn();
			var subDomain = (environment == ReleaseNotesEnvironment.Production) ? "gaminghub" : "stg-gaminghub";
			// GetDefaultSelectedTabIndex also marks the default button here. DateTime.Now.Ticks
			// differs on each construction, so every dialog asks for a different query string.
			BrowserLink = $"https://{subDomain}.example/documents/" + "releaseNotes" +
				$"?{ReleaseNotesConstants.PRODUCT_QUERY_PARAM}={GetDefaultSelectedTabIndex()}&" +
				$"{ReleaseNotesConstants.LANGUAGE_QUERY_PARAM}={CultureInfo.CurrentCulture.Name}&" +
				$"{ReleaseNotesConstants.NO_CACHE_QUERY_PARAM}={DateTime.Now.Ticks}";

			// string.Equals on an instance is ordinal and case-sensitive. A null callingSource
			// throws here.
			ShowThisAgainCheckboxVisibility = callingSource.Equals(SharedSettingsCallerName) ?
				Visibility.Collapsed : Visibility.Visible;

			//init the checkbox command
			CheckboxClickCommand = new DelegateCommand(CheckboxClick);
		}

		public int GetDefaultSelectedTabIndex()
		{
			//index 0 -> GamingHub is selected for the intial
			//index 1 -> LightStudio is selected if the current process name contains "light"
			var index = 0;
			// Example: a process named "MyLightApp" lowercases to "mylightapp", which contains
			// "light" and gives index 1. Any other name gives 0.
			if (_processHandler.GetCurrentProcessName().ToLower().Contains("light"))
			{
				index = 1;
			}
			Buttons[index].DefaultSelected = true;
			return index;
		}

		/// <summary>
		/// Unknown or null ids fall back to 0, which keeps the result inside the dialog's two-entry
		/// screen array.
		/// </summary>
		public int GetIndexFromAutoId(string autoId)
		{
			switch (autoId)
			{
				case "GamingHubButton":
					return 0;
				case "LightStudioButton":
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Toggling through the property setter means each click persists the choice and raises the
		/// analytics event.
		/// </summary>
		private void CheckboxClick()
		{
			DontShowChecked = !DontShowChecked;
		}
	}
}
