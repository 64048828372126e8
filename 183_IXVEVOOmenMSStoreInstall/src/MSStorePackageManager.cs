/*
 * Installs, uninstalls and queries store packages through the Windows PackageManager and the store
 * AppInstallManager. An install looks up the product ID, returns early if the package is already
 * present, and requests a free entitlement. It then starts the store install, moves it to the
 * front of the queue, and maps the returned item's state to InstallStatus. While that item is
 * still in progress, its StatusChanged events are forwarded through InstallStatusChanged. A shared
 * cancellation token is checked between steps, most public methods log exceptions and return a
 * fallback value, and all logging goes through the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Store.Preview.InstallControl;
using Windows.Foundation;
using Windows.Management.Deployment;

namespace IXVEVO.Omen.MSStoreInstall
{
	public enum InstallStatus
	{
		NotSet,
		NotInstalled,
		HasUpdate,
		Installed,
		Installing,
		Downloading,
		Error
	}

	public class MSStorePackageManager
	{
		/// <summary>
		/// Both managers are created on first Value access; the constructor touches each one.
		/// </summary>
		private readonly Lazy<PackageManager> _packageManager = new Lazy<PackageManager>();
		private readonly Lazy<AppInstallManager> _appInstallManager = new Lazy<AppInstallManager>();
		private readonly PackageVolume _packageVolume;
		private readonly string _appInstallManagerAcquisitionIdentity;
		/// <summary>
		/// Checked only between steps; no store call receives it.
		/// </summary>
		private readonly CancellationToken _ct;

		// event handler to notify our world callers
		public EventHandler<string[]> InstallStatusChanged = (sender, args) => { };

		/// <summary>
		/// Must not be null: Log invokes it directly.
		/// </summary>
		private Action<string> _logCallback;

		/// <summary>
		/// Each lookup is caught separately, so a failure leaves its field null and only logs it;
		/// the install path then asks for the default volume again.
		/// </summary>
		public MSStorePackageManager(CancellationToken ct, Action<string> logCallback)
		{
			_ct = ct;
			_logCallback = logCallback;
			try
			{
				_packageVolume = _packageManager.Value.GetDefaultPackageVolume();
				Log("PackageManager Default Package Volume: " + _packageVolume.PackageStorePath);
			}
			catch (Exception ex)
			{
				Log("Exception when loading MSStorePackageManager: " + ex.Message, true);
			}
			try
			{
				_appInstallManagerAcquisitionIdentity = _appInstallManager.Value.AcquisitionIdentity;
				Log("AppInstallManagerAcquisitionIdentity: " + _appInstallManagerAcquisitionIdentity);
			}
			catch (Exception ex)
			{
				Log("Exception when loading AppInstallManagerAcquisitionIdentity: " + ex.Message, true);
			}
		}

		/// <summary>
		/// Returns Error on cancellation, on an unknown family name or on any exception, and
		/// Installed without touching the store when the package is already present.
		/// </summary>
		public async Task<InstallStatus> InstallPackageFromAppStoreAsync(string packageFamilyName)
		{
			try
			{
				if (_ct.IsCancellationRequested)
				{
					return InstallStatus.Error;
				}

				string productId;

				if (!Constants.PackageFamilyNameToProductId.TryGetValue(packageFamilyName, out productId))
				{
					return InstallStatus.Error;
				}

				if (IsPackageInstalled(packageFamilyName))
				{
					return InstallStatus.Installed;
				}

				var options = new AppInstallOptions
				{
					TargetVolume = _packageVolume != null ? _packageVolume : _packageManager.Value.GetDefaultPackageVolume(),
					AllowForcedAppRestart = true,
					StageButDoNotInstall = false,
					LaunchAfterInstall = false,
					InstallForAllUsers = false,
					CompletedInstallToastNotificationMode = AppInstallationToastNotificationMode.ToastWithoutPopup
				};

				// Entitlement failures are only logged; the install is started either way.
				try
				{
					var entitlementResult = await _appInstallManager.Value.GetFreeUserEntitlementAsync(productId, string.Empty, string.Empty);
					if (entitlementResult.Status != GetEntitlementStatus.Succeeded)
					{
						Log($"Could not get Entitlement for User for {packageFamilyName}. Trying to get it for Device instead");
						entitlementResult = await _appInstallManager.Value.GetFreeDeviceEntitlementAsync(productId, string.Empty, string.Empty);
					}

					if (entitlementResult.Status != GetEntitlementStatus.Succeeded)
					{
						Log($"Could not get Entitlement for {packageFamilyName}. Reason: {entitlementResult.Status}");
					}
					else
					{
						Log($"Successfully got Entitlement for {packageFamilyName}.");
					}
				}
				catch (Exception ex)
				{
					Log($"Exception when getting Entitlement for {packageFamilyName}: {ex.Message}", true);
				}

				if (_ct.IsCancellationRequested)
				{
					return InstallStatus.Error;
				}

				// Not awaited yet, so the queue reorder below runs while the start request is
				// still in flight.
				IAsyncOperation<IReadOnlyList<AppInstallItem>> installDownloadOp = _appInstallManager.Value.StartProductInstallAsync(productId, string.Empty, string.Empty, string.Empty, options);

				try
				{
					_appInstallManager.Value.MoveToFrontOfDownloadQueue(productId, string.Empty);
				}
				catch (Exception ex)
				{
					Log($"Exception when trying to move to from of Queue after Install for {packageFamilyName}: {ex.Message}", true);
				}

				if (_ct.IsCancellationRequested)
				{
					return InstallStatus.Error;
				}

				var packageJobs = await installDownloadOp;
				var job = GetAppInstallItem(packageJobs, packageFamilyName);
				var state = GetInstallState(job);

				if (job != null)
				{
					LogAppInstallItem(job);
					// Only items still in progress get the handler; removing it first keeps a
					// repeat call on the same item from subscribing twice.
					if (state == InstallStatus.Installing)
					{
						job.StatusChanged -= AppInstallItem_StatusChanged;
						job.StatusChanged += AppInstallItem_StatusChanged;
					}
				}

				// When no matching item comes back, GetInstallState(null) gives NotSet, which is
				// reported here as NotInstalled.
				if (state == InstallStatus.NotSet)
				{
					state = InstallStatus.NotInstalled;
				}
				return state;
			}
			catch (Exception e)
			{
				Log($"Exception in InstallPackageFromAppStoreAsync: {e.Message}", true);
			}
			return InstallStatus.Error;
		}

		/// <summary>
		/// Blocks the calling thread until the removal finishes and returns its final AsyncStatus,
		/// or Error if an exception is thrown.
		/// </summary>
		public AsyncStatus UninstallPackageFromAppStore(string fullPackageFamilyName)
		{
			try
			{
				var inspectProgressOp = _packageManager.Value.RemovePackageAsync(fullPackageFamilyName);

				var opCompletedEvent = new ManualResetEvent(false);

				inspectProgressOp.Completed = (depProgress, status) =>
				{
					opCompletedEvent.Set();
				};
				opCompletedEvent.WaitOne();

				// Only the Error case reads GetResults, so that the deployment error text can be
				// logged.
				switch (inspectProgressOp.Status)
				{
					case Windows.Foundation.AsyncStatus.Error:
						DeploymentResult deploymentResult = inspectProgressOp.GetResults();
						Log("Error in uninstalling " + fullPackageFamilyName + ": " + $"{inspectProgressOp.ErrorCode} : {deploymentResult.ErrorText}", true);
						break;
					case AsyncStatus.Canceled:
						Log("Uninstall of " + fullPackageFamilyName + " canceled");
						break;
					case AsyncStatus.Completed:
						Log("Uninstall of " + fullPackageFamilyName + " succeeded");
						break;
					default:
						Log("Uninstall status unknown");
						break;
				}
				return inspectProgressOp.Status;
			}
			catch (Exception e)
			{
				Log($"Exception in UninstallPackageFromAppStore: {e.Message}", true);
			}
			return AsyncStatus.Error;
		}

		/// <summary>
		/// Matches by substring of Id.Name across the current user's packages and returns the first
		/// hit, so a short name can match several packages; returns null after logging when nothing
		/// matches.
		/// </summary>
		public Package GetPackage(string appName)
		{
			foreach (var package in _packageManager.Value.FindPackagesForUser(string.Empty))
			{
				if (package.Id.Name.Contains(appName))
				{
					return package;
				}
			}
			Log("Could not find package for application named " + appName, true);
			return null;
		}

		/// <summary>
		/// Uses exact, case-sensitive equality, unlike GetAppInstallItem's substring match; returns
		/// null when the family name is not in the store's queue.
		/// </summary>
		public AppInstallStatus GetCurrentInstallStatus(string packageFamilyName)
		{
			foreach (var package in _appInstallManager.Value.AppInstallItems)
			{
				if(package.PackageFamilyName.Equals(packageFamilyName))
				{
					return package.GetCurrentStatus();
				}
			}
			return null;
		}

		/// <summary>
		/// Lets this method's catch block also receive corrupted-state exceptions under .NET
		/// Framework.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public bool IsPackageInstalling(string packageFamilyName)
		{
			try
			{
				if (string.IsNullOrEmpty(packageFamilyName))
				{
					Log("The provided PackageFamilyName was empty in IsPackageInstalling", true);
					return false;
				}

				// A missing item gives null, which maps to NotSet, so the method returns false.
				var installItem = _appInstallManager.Value.AppInstallItems.FirstOrDefault(item => item.PackageFamilyName == packageFamilyName);
				if (GetInstallState(installItem) == InstallStatus.Installing)
				{
					return true;
				}
			}
			catch (Exception e)
			{
				Log($"Exception in IsPackageInstalling: {e.Message}", true);
			}

			return false;
		}

		/// <summary>
		/// Paused and canceled states count as Error, ReadyToDownload counts as HasUpdate, and any
		/// state not listed gives NotSet.
		/// </summary>
		public static InstallStatus GetInstallState(AppInstallState appInstallState)
		{
			switch (appInstallState)
			{
				case AppInstallState.Pending:
				case AppInstallState.Starting:
				case AppInstallState.AcquiringLicense:
				case AppInstallState.Downloading:
				case AppInstallState.RestoringData:
				case AppInstallState.Installing:
					return InstallStatus.Installing;
				case AppInstallState.Completed:
					return InstallStatus.Installed;
				case AppInstallState.Canceled:
				case AppInstallState.Paused:
				case AppInstallState.Error:
					return InstallStatus.Error;
				case AppInstallState.PausedLowBattery:
				case AppInstallState.PausedWiFiRecommended:
				case AppInstallState.PausedWiFiRequired:
					return InstallStatus.Error;
				case AppInstallState.ReadyToDownload:
					return InstallStatus.HasUpdate;
				default:
					return InstallStatus.NotSet;
			}
		}

		/// <summary>
		/// Null gives NotSet, while an exception from the store gives Error, so callers can tell an
		/// absent item from a failed query.
		/// </summary>
		public InstallStatus GetInstallState(AppInstallItem item)
		{
			try
			{
				if (item == null)
				{
					return InstallStatus.NotSet;
				}
				var cs = item.GetCurrentStatus();
				return GetInstallState(cs.InstallState);
			}
			catch (Exception e)
			{
				Log($"GetInstallState: {e.Message}", true);
			}
			return InstallStatus.Error;
		}

		/// <summary>
		/// Returns 0 when canceled, when no queued item matches or when an exception is thrown, so
		/// 0 can't be told apart from a download that has just started.
		/// </summary>
		public double PackageInstallingPercentageComplete(string packageFamilyName)
		{
			try
			{
				if (_ct.IsCancellationRequested)
				{
					return 0;
				}
				var item = GetAppInstallItem(_appInstallManager.Value.AppInstallItems, packageFamilyName);
				if (item != null)
				{
					return item.GetCurrentStatus().PercentComplete;
				}
			}
			catch (Exception e)
			{
				Log($"Exception in PackageInstallingPercentageComplete: {e.Message}", true);
			}
			return 0;
		}

		public bool IsPackageInstalled(string packageFamilyName)
		{
			try
			{
				// An empty user SID searches the current user, and only the first matching
				// package's status is verified.
				var p = _packageManager.Value.FindPackagesForUser(string.Empty, packageFamilyName);
				if (p != null && p.Any() && p.First().Status.VerifyIsOK())
				{ 
					return true;
				}
			}
			catch (Exception e)
			{
				Log($"Exception in IsPackageInstalled: {e.Message}", true);
			}
			return false;
		}

		/// <summary>
		/// Takes a product ID, not a family name; true only means the call did not throw.
		/// </summary>
		public bool CancelInstallation(string productId)
		{
			try
			{
				_appInstallManager.Value.Cancel(productId);
				Log($"Canceled install of: {productId}");
				return true;
			}
			catch (Exception e)
			{
				Log($"Exception in CancelInstallation: {e.Message}", true);
			}
			return false;
		}

		/// <summary>
		/// Error messages get a class prefix so that they stand out in the caller's log.
		/// </summary>
		private void Log(string msg, bool error = false)
		{
			if (error)
			{
				_logCallback("MSStorePackageManager Error: " + msg);
			}
			else
			{
				_logCallback(msg);
			}
		}

		private void LogAppInstallItem(AppInstallItem appInstallItem)
		{
			try
			{
				if(appInstallItem == null)
				{
					return;
				}

				var PackageFamilyName = appInstallItem.PackageFamilyName;

				var currentStatus = appInstallItem.GetCurrentStatus();
				var PercentComplete = currentStatus.PercentComplete;
				var IsStaged = currentStatus.IsStaged;
				var ErrorCode = currentStatus.ErrorCode;
				var DownloadSizeInBytes = currentStatus.DownloadSizeInBytes;
				var BytesDownloaded = currentStatus.BytesDownloaded;
				var ReadyForLaunch = currentStatus.ReadyForLaunch;
				var InstallState = currentStatus.InstallState;

				// Fields are comma-separated in this order: family name, percent, state, staged,
				// ready for launch, error code, total bytes, downloaded bytes.
				Log($"LogAppInstallItem: {PackageFamilyName}, {PercentComplete}, {InstallState}," +
					$" {IsStaged}, {ReadyForLaunch}, {ErrorCode}, {DownloadSizeInBytes}, " +
					$"{BytesDownloaded}");
			}
			catch (Exception e)
			{
				Log($"Exception in LogAppInstallItem: {e.Message}",true);
			}
		}

		/// <summary>
		/// Returns the first item whose family name contains the given name, or null for a null
		/// list, an empty name or an exception.
		/// </summary>
		private AppInstallItem GetAppInstallItem(IEnumerable<AppInstallItem> appInstallItems, string packageFamilyName)
		{
			try
			{
				if (appInstallItems == null || String.IsNullOrEmpty(packageFamilyName))
				{
					return null;
				}
				return appInstallItems.FirstOrDefault(item => (item.PackageFamilyName).Contains(packageFamilyName));
			}
			catch (Exception e)
			{
				Log($"Exception in InstallPackageFromAppStoreAsync: {e.Message}", true);
			}
			return null;
		}

		/// <summary>
		/// Ignored once cancellation is requested; otherwise it logs any reported install error and
		/// always raises InstallStatusChanged.
		/// </summary>
		private void AppInstallItem_StatusChanged(AppInstallItem sender, object args)
		{
			try
			{
				if (_ct.IsCancellationRequested)
				{
					return;
				}

				var cs = sender.GetCurrentStatus();
				var status = sender.GetCurrentStatus();
				// Nested so that a failure while reading the error still lets the event below be
				// raised.
				try
				{
					if (status.InstallState == AppInstallState.Error)
					{
						var ex = status.ErrorCode;
						Log($"Error reported during install in AppInstallItem_StatusChanged: {ex.Message}", true);
					}
				}
				catch (Exception ex)
				{
					Log("Exception in AppInstallItem_StatusChanged: " + ex.Message, true);
				}

				InstallStatusChanged(this, new string[] { sender.PackageFamilyName, status.InstallState.ToString() });
			}
			catch (Exception e)
			{
				Log($"Exception in AppInstallItem_StatusChanged: {e.Message}", true);
			}
		}
	}
}
