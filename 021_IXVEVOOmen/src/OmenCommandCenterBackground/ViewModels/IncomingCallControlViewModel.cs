using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.CloudService.Interfaces;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Mqtt.Background.DirectCallingEvents;
using IXVEVO.Omen.Core.Mqtt.Background.Enums;
using IXVEVO.Omen.Core.Mqtt.Background.Models;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.LaunchLibrary;
using IXVEVO.Omen.NotificationModule.Models;
using IXVEVO.Omen.OmenCommandCenterBackground.DirectCalling;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using EventAggregator = Prism.Events.EventAggregator;
using IXVEVO.Omen.OmenCommandCenterBackground.Helpers;
using IXVEVO.Omen.Core.Common.Extensions;
using Process = System.Diagnostics.Process;
using IXVEVO.Omen.OmenCommandCenterBackground.Properties;
using Ringtone = IXVEVO.UnifiedLogin.Utilities.DirectCalling.Ringtone.RingtoneStorage;
using Party = IXVEVO.UnifiedLogin.Utilities.DirectCalling.Party.PartyStorage;
using RingtoneStatus = IXVEVO.UnifiedLogin.Utilities.DirectCalling.Ringtone.RingtoneStatus;
using PartyStatus = IXVEVO.UnifiedLogin.Utilities.DirectCalling.Party.PartyStatus;


namespace IXVEVO.Omen.OmenCommandCenterBackground.ViewModels
{
    public class IncomingCallControlViewModel : BindableBase
    {
        /// <summary>
        /// Substring looked for in folder names under the local Packages directory.
        /// </summary>
        private const string OASIS_APP_NAME = "OMENSpectate";
        /// <summary>
        /// Process name used to tell whether the app is currently running.
        /// </summary>
        private const string OASIS_PROCESS = "IXVEVO.Omen.OasisApp";
        /// <summary>
        /// How long an unanswered call rings before it is reported to the caller as unanswered.
        /// </summary>
        private const int DIRECT_CALL_RESPONSE_TIME_SECONDS = 25;
        private const string OmenAvatarBaseUrl = "pack://application:,,,/IXVEVO.UnifiedLogin;component/Images/Avatar/";

        public event EventHandler StartGifAnimation = delegate { };
        public event EventHandler StopGifAnimation = delegate { };

        private readonly IProtocolAppLauncher _protocolAppLauncher;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICloudApi _cloudApi;
        /// <summary>
        /// The list is filled with the first caller and cleared when the call ends. Element 0 is
        /// always that caller.
        /// </summary>
        private readonly List<string> _friendUserIds = new List<string>();
        private string _avatar;
        private string _partyId;
        private string _friendUserName;
        private bool _isOasisInstalled;
        private bool _isSpectatorPartyRunning;
        private bool _isHostPartyRunning;
        private Visibility _callConfirmVisibility;
        private DispatcherTimer _timer;

        private IRingtoneService RingtoneService { get; }
        private RingtoneStatus _isRingtoneOn;
        private double _ringtoneVolume;

        private ChangeBgVisibilityEvent ChangeBackgroundVisibilityEvent => _eventAggregator.GetEvent<ChangeBgVisibilityEvent>();
        private ChangeIncomingBgVisibilityEvent ChangeIncomingCallVisibilityEvent => _eventAggregator.GetEvent<ChangeIncomingBgVisibilityEvent>();

        public DelegateCommand AcceptCommand { get; set; }
        public DelegateCommand DeclineCommand { get; set; }

        public Visibility CallConfirmVisibility
        {
            get { return _callConfirmVisibility; }
            private set { SetProperty(ref _callConfirmVisibility, value); }
        }

        public string FriendUserName
        {
            get { return _friendUserName; }
            private set { SetProperty(ref _friendUserName, value); }
        }

        public bool IsCallInProgress { get; private set; }

        public string Avatar
        {
            get { return _avatar; }
            private set { SetProperty(ref _avatar, value); }
        }

        public bool IsOasisInstalled
        {
            get => _isOasisInstalled;
            private set => SetProperty(ref _isOasisInstalled, value);
        }

        public bool IsHostPartyRunning
        {
            get => _isHostPartyRunning;
            private set => SetProperty(ref _isHostPartyRunning, value);
        }

        public bool IsSpectatorPartyRunning
        {
            get => _isSpectatorPartyRunning;
            private set => SetProperty(ref _isSpectatorPartyRunning, value);
        }

        public IncomingCallControlViewModel() : this(Mediator.EventAggregator, new CloudApi(new OCCAuthProvider(), new OCCCommonStore()), new NAudioRingtoneService(Resources.Notification_Plug_01))
        {
        }

        public IncomingCallControlViewModel(
            IEventAggregator eventAggregator,
            ICloudApi cloudApi,
            IRingtoneService ringtoneService)
        {
            _cloudApi = cloudApi ?? throw new ArgumentNullException(nameof(cloudApi));
            RingtoneService = ringtoneService;
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _isRingtoneOn = Ringtone.GetRingtoneStatus();
            _ringtoneVolume = Ringtone.GetRingtoneVolume();
            Ringtone.RegisterRingtoneStatusContentChangedEvent(RingtoneStateChanged);
            Ringtone.RegisterRingtoneVolumeContentChangedEvent(RingtoneVolumeChanged);
            IsHostPartyRunning = false;
            IsSpectatorPartyRunning = false;
            IsCallInProgress = false;
            CallConfirmVisibility = Visibility.Hidden;
            // All three handlers are marshalled to the UI thread. This matters because the
            // DispatcherTimer and the bound properties are created and changed there.
            _eventAggregator.GetEvent<IncomingCallEvent>().Subscribe(OnIncomingCallEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ClearOriginalCallerEvent>().Subscribe(CloseBgWindow, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CeaseCallEvent>().Subscribe(OnCeaseCallEvent, ThreadOption.UIThread);
            _protocolAppLauncher = new ProtocolAppLauncher();
            AcceptCommand = new DelegateCommand(AcceptButtonClicked);
            DeclineCommand = new DelegateCommand(DeclineButtonClicked);
        }

        private void RingtoneStateChanged()
        {
            _isRingtoneOn = Ringtone.GetRingtoneStatus();
        }

        private void RingtoneVolumeChanged()
        {
            _ringtoneVolume = Ringtone.GetRingtoneVolume();
            RingtoneService.SetVolume(TransformRingtoneVolume(_ringtoneVolume));
        }

        private float TransformRingtoneVolume(double ringtoneVolume)
        {
            // Converts the stored volume from a 0–100 scale to 0–1. For example, 75 becomes 0.75.
            return (float)(ringtoneVolume * 0.01);
        }

        private void OnCeaseCallEvent()
        {
            // CloseWindow stops the timer and the audio. CloseBgWindow resets the call state. A
            // cease that arrives with no call ever shown would reach _timer while it is still
            // null.
            CloseWindow();
            CloseBgWindow();
        }

        private async void OnIncomingCallEvent(IncomingCallEventArgs data)
        {
            if (!IsCallInProgress)
            {
                // The caller is recorded before the await, so a second call that arrives during
                // the lookup is not treated as a duplicate of this caller.
                _friendUserIds.Add(data.UserId);
                _partyId = data.PartyId;
                var status = await SetFriendMetadata();

                // If the lookup fails, the call is dropped silently and the state is reset so the
                // next call can be taken. The caller gets no response.
                if (status != HttpStatusCode.OK)
                {
                    _friendUserIds.Clear();
                    _partyId = null;
                    return;
                }

                // This is set only after the metadata await. Until then, another incoming call can
                // also enter this branch.
                IsCallInProgress = true;
                // Start gif animation in view.
                StartGifAnimation(this, EventArgs.Empty);

                CallConfirmVisibility = Visibility.Visible;

                UpdateOasisState();

                ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(true, BgVisibilityChangedControls.IncomingCallDirect));
                ChangeIncomingCallVisibilityEvent.Publish(true);

                // A new timer is created for every call. CloseWindow unhooks the old timer's Tick
                // so a stale timer cannot end a later call.
                SetupTimer();
                _timer.Start();

                if (_isRingtoneOn == RingtoneStatus.Enabled)
                {
                    PlayOrStopAudio(true);
                }
            }
            else if (data != null && !_friendUserIds.Contains(data.UserId))
            {
                DirectCallingAnalytics.SendMissedCallEvent();
                // The returned Task is not awaited, so send failures are only logged inside
                // SendResponse.
                SendResponse(DirectCallResponses.UNANSWERED, new List<string> { data.UserId });
            }
        }

        private void UpdateOasisState()
        {
            IsOasisInstalled = CheckIfPackageIsInstalled(OASIS_APP_NAME);
            var isHostRunning = false;
            var isSpectatorRunning = false;

            // Party status is checked only when the app is both installed and running. Otherwise
            // both flags stay false, and the plain accept/decline screen view is reported.
            if (IsOasisInstalled && IsOasisRunning())
            {
                var partyStatus = Party.GetPartyStatus();
                isHostRunning = partyStatus == PartyStatus.Host;
                isSpectatorRunning = partyStatus == PartyStatus.Spectator;
            }

            IsHostPartyRunning = isHostRunning;
            IsSpectatorPartyRunning = isSpectatorRunning;

            if (isHostRunning)
            {
                DirectCallingAnalytics.SendHostCallScreenViewHit();
            }
            else if (isSpectatorRunning)
            {
                DirectCallingAnalytics.SendSpectatorCallScreenViewHit();
            }
            else
            {
                DirectCallingAnalytics.SendAcceptDeclineCallScreenViewHit();
            }
        }

        private bool IsOasisRunning()
        {
            var processList = Process.GetProcessesByName(OASIS_PROCESS);
            return processList.Length > 0;
        }

        private async Task<HttpStatusCode> SetFriendMetadata()
        {
            try
            {
                // The cloud request and the response dictionary both use the "Users/" prefixed id
                // as the key.
                var userId = "Users/" + _friendUserIds[0];
                var userInfoRequests = new UserInfoRequest()
                {
                    RequesterClientIds = new List<string>() { userId }
                };

                var (userInfo, statusCode) = await _cloudApi.GetRequesterUserInfo(userInfoRequests);

                var status = (HttpStatusCode)statusCode;

                if (status != HttpStatusCode.OK)
                {
                    this.LogError(
                        $"{nameof(SetFriendMetadata)} Error in attempting to get friend's metadata, received status: {status}",
                        nameof(SetFriendMetadata));
                    return status;
                }

                // If the key is missing, the out value is null and the next line throws. The catch
                // then turns that into BadGateway.
                userInfo.UserAvatarGameHandle.TryGetValue(userId, out var userInfoAvatarGameHandleResponse);
                Avatar = OmenAvatarBaseUrl +
                         userInfoAvatarGameHandleResponse.RequesterAvatarName;
                FriendUserName = userInfoAvatarGameHandleResponse.GameHandle;

                return HttpStatusCode.OK;
            }
            catch (Exception e)
            {
                this.LogError(
                    $"Exception in {nameof(SetFriendMetadata)} when receiving Direct Call: {e}",
                        nameof(SetFriendMetadata));
                // BadGateway stands for any exception, so the caller only has to check for OK.
                return HttpStatusCode.BadGateway;
            }
        }

        private void SetupTimer()
        {
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(DIRECT_CALL_RESPONSE_TIME_SECONDS) };
            _timer.Tick += Timer_Tick;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            DirectCallingAnalytics.SendMissedCallEvent();
            PlayOrStopAudio(false);
            CloseWindow();
            // A copy is passed because CloseBgWindow clears _friendUserIds while the send may
            // still be running.
            var friendUserIdsCopy = new List<string>(_friendUserIds);
            SendResponse(DirectCallResponses.UNANSWERED, friendUserIdsCopy);
            CloseBgWindow();
        }

        private void AcceptButtonClicked()
        {
            DirectCallingAnalytics.SendAcceptCallEvent();
            var friendUserIdsCopy = new List<string>(_friendUserIds);

            // CloseWindow runs before the branch so the ringtone and timer stop in both cases.
            CloseWindow();

            if (IsOasisInstalled)
            {
                SendResponse(DirectCallResponses.ACCEPT, friendUserIdsCopy);
                _protocolAppLauncher.LaunchOasisWithParty(_partyId, OasisLaunchArgs.LAUNCH_SOURCE.DIRECT_CALL);
                CloseBgWindow();
            }
            else
            {
                SendResponse(DirectCallResponses.ACCEPTED_INSTALLING, friendUserIdsCopy);
                _eventAggregator.GetEvent<InstallAcceptInProgressEvent>().Publish(new IncomingCallEventArgs (friendUserIdsCopy[0], _partyId));
            }
        }

        private void DeclineButtonClicked()
        {
            DirectCallingAnalytics.SendDeclinedCallEvent();
            var friendUserIdsCopy = new List<string>(_friendUserIds);
            SendResponse(DirectCallResponses.DECLINE, friendUserIdsCopy);
            CloseWindow();
            CloseBgWindow();
        }

        private void CloseBgWindow()
        {
            IsCallInProgress = false;
            _friendUserIds.Clear();
            // Set to empty here, while a failed lookup sets it to null.
            _partyId = string.Empty;
            ChangeBackgroundVisibilityEvent.Publish(new ChangeBgVisibilityEventArgs(false, BgVisibilityChangedControls.None));
            Avatar = null;
            FriendUserName = null;
        }

        private void CloseWindow()
        {
            // _timer is null until the first call passes the metadata check.
            _timer.Stop();
            _timer.Tick -= Timer_Tick;
            ChangeIncomingCallVisibilityEvent.Publish(false);
            StopGifAnimation(this, EventArgs.Empty);
            CallConfirmVisibility = Visibility.Hidden;
            PlayOrStopAudio(false);
        }

        private void PlayOrStopAudio(bool play)
        {
            if (play)
            {
                RingtoneService.PlayRingtone();
            }
            else
            {
                RingtoneService.StopRingtone();
            }
        }

        private async Task SendResponse(DirectCallResponses respType, List<string> userIds)
        {
            // NotFound is left in place for any response type not listed in the switch, so those
            // are logged as failures.
            var code = HttpStatusCode.NotFound;
            switch (respType)
            {
                case DirectCallResponses.ACCEPT:
                    code = await UnifiedLogin.Utilities.DirectCalling.DirectCallingAPIHelper.AcceptCallAsync(userIds);
                    break;
                case DirectCallResponses.DECLINE:
                    code = await UnifiedLogin.Utilities.DirectCalling.DirectCallingAPIHelper.DeclineCallAsync(userIds);
                    break;
                case DirectCallResponses.UNANSWERED:
                    code = await UnifiedLogin.Utilities.DirectCalling.DirectCallingAPIHelper.UnansweredCallAsync(userIds);
                    break;
                case DirectCallResponses.ACCEPTED_INSTALLING:
                    code = await UnifiedLogin.Utilities.DirectCalling.DirectCallingAPIHelper.AcceptCallInstallingOasisAsync(userIds);
                    break;
            }

            if (code != HttpStatusCode.OK)
            {
                this.LogInfo(
                    $"{nameof(IncomingCallControlViewModel)} Failed to send '{respType}' Response with error: {code}",
                        nameof(SendResponse));
            }
        }

        private bool CheckIfPackageIsInstalled(string appName)
        {
            string path;
            bool found;

            try
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Packages");
                // A match is any folder under the local Packages directory whose name contains
                // appName. A missing directory or an access error is logged and treated as not
                // installed.
                found = Directory.EnumerateDirectories(path)
                   .Count(x => x.Contains(appName)) > 0;
            }
            catch (Exception ex)
            {
                this.LogError($"Error in checking if package is installed: {ex}", nameof(CheckIfPackageIsInstalled));
                found = false;
            }
            return found;
        }
    }
}
