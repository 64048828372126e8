using System;
using IXVEVO.Omen.ReleaseNotes.Constants;
using IXVEVO.Omen.ReleaseNotes.Enums;
using IXVEVO.Omen.ReleaseNotes.Utilities;
using IXVEVO.Omen.ReleaseNotes.Views;

namespace IXVEVO.Omen.ReleaseNotes
{
	/// <summary>
	/// Decides once per upgrade whether to show the release notes dialog, a notification or
	/// nothing. The last seen version is kept per app name in the registry.
	/// </summary>
	public class ReleaseNotes
	{
		private readonly string _appName;
		public IRegistryHandler RegistryHandler { get; set; }
		public ReleaseNotesEnvironment Environment { get; }

		public ReleaseNotes(ReleaseNotesEnvironment environment, string appName)
		{
			RegistryHandler = new RegistryHandler(appName);
			Environment = environment;
			_appName = appName; //save as we need this to get from registry
		}

		/// <summary>
		/// The return value tells the caller what happened. ShowNotification means the caller shows
		/// the notice itself.
		/// </summary>
		public ReleaseNoteActions ShowReleaseNotesIfNeeded(string version, string callingSource)
		{
			// "test", in any casing, always opens the dialog and leaves the registry untouched.
			if (string.Equals(version, "test", StringComparison.OrdinalIgnoreCase))
			{
				Console.WriteLine($"Showing release dialog based on test version");
				return ShowReleaseNotesDialog(callingSource);
			}

			//get the last seen version
			var registryVersion = RegistryHandler.GetLastSeenVersionForApp();

			//if we didn't have one, then we can just return (we will show the release notes 
			//next time they start up the app
			if (registryVersion == null)
			{
				// On a first install the current version is only recorded. Notes appear after the
				// next upgrade.
				RegistryHandler.SetLastSeenVersionForApp(version);
				return ReleaseNoteActions.DoNothing;
			}

			// Versions compare as numbers, so "1.2.10" is newer than "1.2.9". If either string
			// fails to parse, the registry is left unchanged.
			if (Version.TryParse(version, out var appVersion) && 
			   Version.TryParse(registryVersion, out var lastSeenVersion))
			{
				//is current less than or equal to last seen ? just return
				if (appVersion <= lastSeenVersion)
				{
					return ReleaseNoteActions.DoNothing;
				}

				//update registry to current version so we don't show every time
				RegistryHandler.SetLastSeenVersionForApp(version);

				// check if opt-in selected likely first time upgrating so show intial dialog
				if (RegistryHandler.GetDialogOptIn())
				{
					return ShowReleaseNotesDialog(callingSource);
				}

				return ReleaseNoteActions.ShowNotification; //show a notification
			}

			Console.WriteLine($"Version comparison of {version} and/or {registryVersion} failed.");
			return ReleaseNoteActions.DoNothing;
		}

		public ReleaseNoteActions ShowReleaseNotesDialog(string callingSource)
		{
			//skip the rest if we're in the unit test otherwise we'll crash 
			if(UnitTestDetector.IsInUnitTest)
			{
				return ReleaseNoteActions.ShowDialog;
			}

			// ShowDialog blocks until the dialog closes.
			var dialog = new ReleaseNotesDialog(Environment, _appName, callingSource);
			try
			{
				// Setting Owner to a window that has not been shown throws
				// InvalidOperationException. The dialog is then shown unowned at its default size.
				dialog.Owner = System.Windows.Application.Current.MainWindow;
				dialog.Width = System.Windows.Application.Current.MainWindow.ActualWidth;
				dialog.Height = System.Windows.Application.Current.MainWindow.ActualHeight;
			}
			catch (InvalidOperationException ex)
			{
				Console.WriteLine(ex);
			}

			dialog.ShowDialog();
			return ReleaseNoteActions.ShowDialog;
		}
	}
}
