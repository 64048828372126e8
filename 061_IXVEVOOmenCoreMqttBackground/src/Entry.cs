/*
 * Starts and stops a separate MQTT helper process as the user's login state changes, and handles
 * the messages it sends back. Change callbacks from the account and login-status stores drive
 * launch and teardown. A launch first makes sure the device is registered and its certificates
 * exist, then creates the IPC receiving and sending handlers and starts the process through
 * MqttManager. Incoming IPC messages are processed on the thread pool: restart requests are
 * limited by a per-minute counter with an hourly back-off timer, and other messages become
 * password-change handling or user notifications. Payloads published on SendToForegroundEvent are
 * forwarded to a foreground pipe under a lock.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Mqtt.Background.Notifications;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.Utilities.RegistryProvider;
using IXVEVO.Omen.Core.Utilities.Settings;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utilities;
using IXVEVO.Omen.Features.Services.Notifications.Common.Utility;
using IXVEVO.Omen.IMqtt;
using IXVEVO.Omen.IpcMqttLib;
using IXVEVO.Omen.Mqtt;
using IXVEVO.UnifiedLogin.Storage;
using Newtonsoft.Json;
using Prism.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace IXVEVO.Omen.Core.Mqtt.Background
{
	public sealed class Entry : IBackgroundProject, IDisposable
	{
		private static readonly string _logPreText = "Background::";

		private static readonly ISerializer _serializer = new SerializerJson();

		private readonly IOCCCommonStore _commonStore;

		private readonly IOmenCommandCenterSettingsProvider _omenRegistry;

		private IAuthorizationProvider _authorizationProvider;

		private readonly IEventAggregator _eventAggregator;

		private const string CHINA_ISO = "CN";

		private readonly IFeatureToggle _featureToggle;

		private readonly AccountPublisherStorage _accountStorage;

		private PipeClient _pipeClient;

		/// <summary>
		/// Guards creation of _pipeClient and every send made through it.
		/// </summary>
		private readonly SemaphoreSlim _pipeClientLock = new SemaphoreSlim(1);

		private readonly SemaphoreSlim _mqttLock = new SemaphoreSlim(1);

		private readonly int _retryAttempts = 3;

		/// <summary>
		/// Counts consecutive failed attempts in HandleLoginStatusChanged. It is reset to 0 on
		/// success, on logout, and before the final fallback launch.
		/// </summary>
		private int _retryHandleLoginStateChanged;

		private IpcReceivingHandler _receivingHandler;

		private IpcSendingHandler _sendingHandler;

		/// <summary>
		/// Started by the first restart request in a window. When it fires after 60 seconds, it
		/// zeroes _minuteRestartCount and stops itself.
		/// </summary>
		private readonly System.Timers.Timer _minuteTimer = new System.Timers.Timer();

		/// <summary>
		/// Started once the restart budget is used up. It stops itself on its first tick and calls
		/// RestartMQTT again an hour later.
		/// </summary>
		private readonly System.Timers.Timer _hourTimer = new System.Timers.Timer();

		/// <summary>
		/// Counts restart requests since the minute window opened. RestartMQTT relaunches only
		/// while this value is below 3.
		/// </summary>
		private int _minuteRestartCount;

		public Entry()
			: this(new OCCAuthProvider(), new OCCCommonStore(), IXVEVO.Omen.Core.Common.Events.Mediator.EventAggregator, FeatureToggle.Instance, new OmenCommandCenterSettingsProvider(new WindowsRegistryService()), AccountPublisherStorage.Instance)
		{
		}

		internal Entry(IAuthorizationProvider authorizationProvider, IOCCCommonStore commonStore, IEventAggregator eventAggregator, IFeatureToggle featureToggle, IOmenCommandCenterSettingsProvider omenRegistry, AccountPublisherStorage accountStorage)
		{
			_authorizationProvider = authorizationProvider ?? throw new ArgumentNullException("authorizationProvider");
			_commonStore = commonStore ?? throw new ArgumentNullException("commonStore");
			_eventAggregator = eventAggregator ?? throw new ArgumentNullException("eventAggregator");
			_featureToggle = featureToggle ?? throw new ArgumentNullException("featureToggle");
			_omenRegistry = omenRegistry ?? throw new ArgumentNullException("omenRegistry");
			_accountStorage = accountStorage ?? throw new ArgumentNullException("accountStorage");
			// Only the account store is watched at first. The handler moves its subscription
			// between the two stores as the login state changes.
			_accountStorage.RegisterContentChangedEvent(HandleLoginStatusChanged);
		}

		/// <summary>
		/// Both subscriptions are dropped first, so that exactly one is restored afterwards. When
		/// logged out, it re-subscribes to the account store. When logged in with no user ID yet,
		/// it re-subscribes to the account store to wait for the ID to be written. When logged in
		/// with a user ID, it subscribes to the login-status store and launches MQTT.
		/// </summary>
		private async void HandleLoginStatusChanged()
		{
			bool loggedIn = LoginStatusPublisherStorage.Instance.GetLoginStatus();
			LoggingExtensions.LogInfo(this, $"Login status changed : {loggedIn}");
			LoginStatusPublisherStorage.Instance.UnregisterContentChangedEvent(HandleLoginStatusChanged);
			AccountPublisherStorage.Instance.UnregisterContentChangedEvent(HandleLoginStatusChanged);
			LoggingExtensions.LogInfo(this, "LoginStatusChanged Logs entry");
			if (loggedIn)
			{
				// A fresh provider replaces the one from construction or an earlier pass;
				// LaunchMQTT replaces it again.
				_authorizationProvider = new OCCAuthProvider();
				// The result is only logged; the launch path runs its own registration check in
				// IsMqttSetupAsync.
				bool flag = new DeviceRegistration(_authorizationProvider, _commonStore)?.IsRegistered() ?? false;
				LoggingExtensions.LogInfo(this, $"Mqtt background:Entry: device registered: {flag}");
				try
				{
					LoggingExtensions.LogInfo(this, "LoginStatusChanged Logs try enter");
					UnifiedLogin.Utilities.AccountInfo accountInfo = AccountPublisherStorage.Instance.ReadAccountInfo();
					LoggingExtensions.LogInfo(this, "LoginStatusChanged Logs after read account info, userId Read:" + accountInfo?.UserId);
					if ((object)accountInfo == null || string.IsNullOrEmpty(accountInfo.UserId))
					{
						LoggingExtensions.LogInfo(this, "LoginStatusChanged UserID not loaded yet. Registering to wait until content is written to try again Enter.");
						AccountPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
						LoggingExtensions.LogInfo(this, "LoginStatusChanged UserID not loaded yet. Registering to wait until content is written to try again Exit.");
						return;
					}
					LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
					LoggingExtensions.LogInfo(this, "User logged in");
					_retryHandleLoginStateChanged = 0;
					LoggingExtensions.LogInfo(this, "_retryHandleLoginStateChanged reset to 0 try");
					await UserLoggedIn();
					return;
				}
				catch (Exception ex)
				{
					LoggingExtensions.LogInfo(this, ex.Message.ToString());
					LoggingExtensions.LogInfo(this, "HandleLoginStatusChanged catch : retry : " + _retryHandleLoginStateChanged);
					// Because the test is <= 3, the counter takes the values 0, 1, 2 and 3 before
					// this test fails, so up to four recursive retries run, none of them awaited.
					// At a count of 4 the fallback subscribes to login status, resets the counter
					// and tries UserLoggedIn once more, logging any exception.
					if (_retryHandleLoginStateChanged <= _retryAttempts)
					{
						_retryHandleLoginStateChanged++;
						LoggingExtensions.LogInfo(this, "_retryHandleLoginStateChanged increased by 1, retry HandleLoginStatusChanged");
						HandleLoginStatusChanged();
						return;
					}
					LoginStatusPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
					LoggingExtensions.LogInfo(this, "HandleLoginStatusChanged catch : retry done calling UserLoggedIn() : " + _retryHandleLoginStateChanged);
					_retryHandleLoginStateChanged = 0;
					LoggingExtensions.LogInfo(this, "_retryHandleLoginStateChanged reset to 0 catch");
					try
					{
						await UserLoggedIn();
					}
					catch (Exception ex2)
					{
						LoggingExtensions.LogException(this, ex2);
					}
					return;
				}
			}
			// Logged-out path: the handler waits on the account store for the next login.
			AccountPublisherStorage.Instance.RegisterContentChangedEvent(HandleLoginStatusChanged);
			LoggingExtensions.LogInfo(this, "User logged out");
			_retryHandleLoginStateChanged = 0;
			UserLoggedOut();
		}

		void IDisposable.Dispose()
		{
			_pipeClientLock.Dispose();
			_mqttLock.Dispose();
		}

		/// <summary>
		/// The pipe client and the foreground subscription are set up before MQTT starts. The
		/// launch task is not awaited, so this returns true before the launch completes. Both
		/// timers are only configured here; ProcessMessage and RestartMQTT start them.
		/// </summary>
		public bool Initial()
		{
			LoggingExtensions.LogInfo(this, "Initialize Pipe Client");
			InitializePipeClient();
			OmenPubSubEventBase<SendToForegroundEvent, object>.Instance.Subscribe(SendMessageToForegroundHandler);
			InitializeMqtt();
			_minuteTimer.Interval = 60000.0;
			_minuteTimer.Elapsed += ResetMinuteTimer;
			_hourTimer.Interval = 3600000.0;
			_hourTimer.Elapsed += RestartHourTimer;
			LoggingExtensions.LogInfo(this, "Done");
			return true;
		}

		private void InitializePipeClient()
		{
			_pipeClientLock.RunWithLock(delegate
			{
				_pipeClient = new SecurePipeClient("IXVEVO.Omen.Background.MqttFg", true, _serializer);
			});
		}

		/// <summary>
		/// Returns the launch task when logged in, and null otherwise rather than a completed task.
		/// </summary>
		private Task InitializeMqtt()
		{
			if (LoginStatusPublisherStorage.Instance.GetLoginStatus())
			{
				LoggingExtensions.LogInfo(this, "User logged in");
				return UserLoggedIn();
			}
			return null;
		}

		/// <summary>
		/// Registers the device when it is not registered, treating
		/// Registered_AwaitingTopicResolution or FullyRegistered as success. It refuses when the
		/// country code equals CN (case-insensitive), even if registration succeeded. When
		/// registration succeeded, it polls IsRegistered until the certificates appear or the wait
		/// runs out.
		/// </summary>
		private async Task<bool> IsMqttSetupAsync()
		{
			DeviceRegistration deviceRegistration = new DeviceRegistration(_authorizationProvider, _commonStore);
			bool flag = deviceRegistration.IsRegistered();
			if (!flag)
			{
				LoggingExtensions.LogInfo(this, "Certificates do not exist");
				DeviceRegistrationStatus deviceRegistrationStatus = (await deviceRegistration.RegisterDevice().ConfigureAwait(continueOnCapturedContext: false)).DeviceRegistrationStatus;
				LoggingExtensions.LogInfo(this, "Registration status: " + deviceRegistrationStatus);
				flag = deviceRegistrationStatus == DeviceRegistrationStatus.Registered_AwaitingTopicResolution || deviceRegistrationStatus == DeviceRegistrationStatus.FullyRegistered;
			}
			string countryCodeAsync = await _featureToggle.GetCountryCodeAsync();
			LoggingExtensions.LogInfo(this, "User Location for MQTT: " + countryCodeAsync);
			if (string.Equals(countryCodeAsync, "CN", StringComparison.OrdinalIgnoreCase))
			{
				LoggingExtensions.LogError(this, "User is located in China -- MQTT not supported");
				return false;
			}
			if (flag)
			{
				// 100 polls at 100 ms each gives the 10 seconds named in the error log.
				int count = 100;
				while (!deviceRegistration.IsRegistered() && count > 0)
				{
					await Task.Delay(100).ConfigureAwait(continueOnCapturedContext: false);
					count--;
				}
				if (count == 0)
				{
					LoggingExtensions.LogError(this, "Registration Certificates never acquired after 10 seconds");
					return false;
				}
			}
			LoggingExtensions.LogInfo(this, "Certificates exist");
			return flag;
		}

		private void Logout()
		{
			try
			{
				LoggingExtensions.LogInfo(this, "Clear AuthorizationProvider cache");
				_authorizationProvider.ClearData();
			}
			catch (Exception ex)
			{
				LoggingExtensions.LogException(this, ex, "Exception while clearing authorization provider data.");
			}
		}

		/// <summary>
		/// The event payload is cast to MqttBgRevMsg, so any other payload type throws
		/// InvalidCastException here.
		/// </summary>
		private void SendMessageToForegroundHandler(object message)
		{
			SendMessageToForeground((MqttBgRevMsg)message);
		}

		/// <summary>
		/// The send runs on the thread pool and is waited on synchronously inside that task. The
		/// caller never observes the task, so the publisher returns at once.
		/// </summary>
		private void SendMessageToForeground(MqttBgRevMsg message)
		{
			Task.Run(delegate
			{
				LoggingExtensions.LogInfo(this, "Publishing " + message.FuncType);
				SendToForeground(message).GetAwaiter().GetResult();
			}).ConfigureAwait(continueOnCapturedContext: false);
		}

		private Task UserLoggedIn()
		{
			LoggingExtensions.LogInfo(this, "Notifying user Logged In");
			return LaunchMQTT();
		}

		/// <summary>
		/// Nulling both handlers makes the next LaunchMQTT build fresh ones. The kill result is
		/// only logged, and KillProcess also returns false when no process was running.
		/// </summary>
		private void UserLoggedOut()
		{
			LoggingExtensions.LogInfo(this, "Logout request detected");
			if (!MqttManager.KillProcess())
			{
				LoggingExtensions.LogInfo(this, "Failed to kill MQTT process on logout.");
			}
			_sendingHandler = null;
			_receivingHandler = null;
			Logout();
			LoggingExtensions.LogInfo(this, "Logout done");
		}

		/// <summary>
		/// Example with three restart requests inside one minute: counts 1 and 2 kill and relaunch
		/// after a 500 ms pause, and count 3 starts the hour timer instead. Thread.Sleep blocks the
		/// calling thread-pool thread.
		/// </summary>
		private Task RestartMQTT()
		{
			MqttManager.KillProcess();
			if (_minuteRestartCount < 3)
			{
				Thread.Sleep(500);
				return LaunchMQTT();
			}
			LoggingExtensions.LogError(this, "Failed to start MQTT successfully within 3 attempts, waiting 1 hour for retry...");
			_hourTimer.Start();
			return Task.CompletedTask;
		}

		/// <summary>
		/// By the time this hourly tick arrives, the minute timer has normally reset the counter,
		/// so this RestartMQTT call relaunches. The returned task is not awaited.
		/// </summary>
		private void RestartHourTimer(object sender, System.Timers.ElapsedEventArgs e)
		{
			_hourTimer.Stop();
			RestartMQTT();
		}

		private void ResetMinuteTimer(object sender, System.Timers.ElapsedEventArgs e)
		{
			_minuteRestartCount = 0;
			_minuteTimer.Stop();
		}

		/// <summary>
		/// Only when setup passes does it create any missing IPC handlers, which are kept across
		/// launches until logout clears them. It then starts the process unless one with the same
		/// name is already running. It returns true only when a new process was started. Setup
		/// failure, an already running process, a failed launch and an exception all yield false.
		/// </summary>
		private async Task<bool> LaunchMQTT()
		{
			_authorizationProvider = new OCCAuthProvider();
			if (await IsMqttSetupAsync())
			{
				LoggingExtensions.LogInfo(this, $"{"Check MQTT Handlers: _receivingHandler:"}{((_receivingHandler == null) ? "NULL" : "NOT NULL")} _sendingHandler:{((_sendingHandler == null) ? "NULL" : "NOT NULL")}");
				if (_receivingHandler == null)
				{
					LoggingExtensions.LogInfo(this, "Initializing _receivingHandler");
					_receivingHandler = new IpcReceivingHandler(IpcPipeName.ClientOGH, OnMqttMessageReceived, OnMqttHandlerLogCallback);
				}
				if (_sendingHandler == null)
				{
					LoggingExtensions.LogInfo(this, "Initializing _sendingHandler");
					_sendingHandler = new IpcSendingHandler(IpcMqttServerPipeName.ServerOGH, OnMqttHandlerLogCallback, Constants.TIMEOUT_IPC_CONNECT);
				}
				try
				{
					if (MqttManager.IsOmenMqttRunning())
					{
						LoggingExtensions.LogInfo(this, "MQTT Process already running.");
						return false;
					}
					if (MqttManager.StartProcess())
					{
						LoggingExtensions.LogInfo(this, "MQTT Process launched.");
						return true;
					}
					LoggingExtensions.LogInfo(this, "MQTT Process failed to launch");
				}
				catch (Exception e)
				{
					LoggingExtensions.LogException(this, e);
				}
			}
			return false;
		}

		/// <summary>
		/// Messages are checked in this order: an InterProcessRequest, where only RESTART_MQTT is
		/// acted on; then any message whose JSON contains "Password Changed"; then a
		/// BaseNotification, which is shown only if notification settings allow its category. The
		/// message is serialized twice, once for the log and once for the text match.
		/// </summary>
		internal void ProcessMessage(IMessage message)
		{
			LoggingExtensions.LogInfo(this, "Received Message: " + JsonConvert.SerializeObject(message));
			InterProcessRequest interProcessRequest = message as InterProcessRequest;
			if (interProcessRequest != null)
			{
				if (interProcessRequest.MqttProcessRequest == MQTT_PROCESS_REQUEST.RESTART_MQTT)
				{
					LoggingExtensions.LogInfo(this, "Received Restart MQTT Request through IPC");
					// The minute window opens on the first request after a reset; RestartMQTT
					// applies the count limit.
					if (_minuteRestartCount == 0)
					{
						_minuteTimer.Start();
					}
					_minuteRestartCount++;
					RestartMQTT();
				}
				else
				{
					LoggingExtensions.LogError(this, "InterProcess Request is invalid");
				}
			}
			else if (JsonConvert.SerializeObject(message).Contains("Password Changed"))
			{
				LoggingExtensions.LogInfo(this, "Password Changed message received");
				new OtherOmenNotifications().ProcessChangePasswordNotification(message);
			}
			else
			{
				if (!(message is BaseNotification baseNotification))
				{
					LoggingExtensions.LogError(this, "Unable to process MQTT message because it's not a BaseNotification.");
					return;
				}
				if (new NotificationSettingsUtility().IsNotificationEligibleToShow(baseNotification.Category))
				{
					UserNotificationBase userNotificationBase = new OtherOmenNotifications();
					if (userNotificationBase != null)
					{
						userNotificationBase.ProcessNotification(baseNotification, _featureToggle, _eventAggregator);
					}
					else
					{
						LoggingExtensions.LogError(this, "Message Category:" + baseNotification.Category + " SubCategory:" + baseNotification.SubCategory + " was not processed.");
					}
				}
			}
		}

		/// <summary>
		/// Returns at once; processing runs on the thread pool, including restarts with their
		/// sleeps and kill waits.
		/// </summary>
		internal void OnMqttMessageReceived(IMessage message)
		{
			Task.Run(delegate
			{
				ProcessMessage(message);
			});
		}

		private void OnMqttHandlerLogCallback(string message)
		{
			LoggingExtensions.LogInfo(this, "> MqttIpcLib - " + message);
		}

		/// <summary>
		/// Inside the lock, it yields a false result without sending when there is no pipe client
		/// or no server pipe. Otherwise it returns the send task, passing the timeout through
		/// unchanged (-1 by default).
		/// </summary>
		private Task SendToForeground(object message, int timeout = -1)
		{
			return _pipeClientLock.TryRunFuncWithLockAsync(delegate
			{
				if (!_pipeClient?.IsServerExist() ?? true)
				{
					return Task.FromResult(result: false);
				}
				return _pipeClient.SendMsgAsync(message, timeout);
			});
		}

		/// <summary>
		/// Session, power and WMI callbacks from the host do nothing; the MQTT lifecycle follows
		/// only store changes and IPC requests.
		/// </summary>
		public void UserLock()
		{
		}

		public void UserLogon()
		{
		}

		public void UserLogout()
		{
		}

		public void RemoteLogon()
		{
		}

		public void RemoteLogout()
		{
		}

		public void UserUnlock()
		{
		}

		/// <summary>
		/// Calls the explicit IDisposable.Dispose, which disposes both semaphores. Any exception is
		/// logged, and the method returns true in every case.
		/// </summary>
		public bool Dispose()
		{
			try
			{
				((IDisposable)this).Dispose();
			}
			catch (Exception e)
			{
				LoggingExtensions.LogException(this, e);
			}
			return true;
		}

		public void PowerEvent(object arg)
		{
		}

		public void WmiEvent(object eventId, object eventData)
		{
		}
	}
}
