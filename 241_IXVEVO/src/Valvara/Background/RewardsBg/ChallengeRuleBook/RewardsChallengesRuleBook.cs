/*
 * Turns device, accessory, streaming-client and process activity into reward events, which are
 * sent through the three callbacks given at construction: _postEvent for one-off credits,
 * _postTimedEvent for start/end intervals and _rewardsCommand for supported-event updates. Login
 * records the accessories already attached, starts a 15-minute timer that credits attached time in
 * slices, and builds the map from lowercase process or package keys to event tokens that the
 * process monitor watches. Process monitor callbacks remap some launcher paths, check signatures
 * or game-folder membership, and post the process run as a timed event. Device-state payloads open
 * and close game-stream sessions for each remote device. Accessory state, streaming sessions and
 * the app-tracking map each have their own lock, and cancelling _cts in Dispose makes the
 * accessory paths return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Abstractions;
using System.Management.Automation.Runspaces;
using System.Threading;
using System.Threading.Tasks;
using IXVEVO.Omen.Background.RewardsBg.Utilities.UtilityArgs;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.CloudService;
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.GamesCommonLib.GameTracking;
using IXVEVO.Omen.RewardsCommonLib;
using IXVEVO.Omen.RewardsCommonLib.Models;
using IXVEVO.Omen.Core.Utilities;
using System.Management.Automation;
using System.IO;
using System.Timers;
using System.Globalization;

namespace IXVEVO.Omen.Background.RewardsBg.ChallengeRuleBook
{
    public class RewardsChallengesRuleBook
    {
        /// <summary>
        /// Created on login and torn down on logout or Dispose; null means no periodic crediting is
        /// running, and every access goes through _attachedAccessoriesLock.
        /// </summary>
        private System.Timers.Timer _attachedAccessoriesTimer;

        public delegate void ReceiveMsg(object Msg);

        /// <summary>
        /// Lets one holder in at a time, so Setup3rdPartyAppTracking and ProcessStateUpdated never
        /// touch the tracking map or _fileVerificationCache at the same time.
        /// </summary>
        private readonly SemaphoreSlim _3rdPartyAppLock = new SemaphoreSlim(1);
        /// <summary>
        /// Maps a lowercase executable or package name to the supported-event token posted when
        /// that process is verified; the first token added for a key is kept.
        /// </summary>
        private readonly Dictionary<string, string> _3rdPartyAppTracking = new Dictionary<string, string>();
        /// <summary>
        /// Holds each accessory seen attached, with the start of its not-yet-credited interval; an
        /// entry is removed, and its last interval posted, once the accessory is no longer
        /// attached.
        /// </summary>
        private readonly Dictionary<AccessoryEnums.AccessoryType, PostEventTimeTracker> _attachedAccessories = new Dictionary<AccessoryEnums.AccessoryType, PostEventTimeTracker>();
        private readonly object _attachedAccessoriesLock = new object();
        private readonly object _backgroundAppLock = new object();
        /// <summary>
        /// Keys found here are registered with the process monitor as background processes instead
        /// of foreground ones.
        /// </summary>
        private readonly ICollection<string> _backgroundAppTracking = new HashSet<string>();
        /// <summary>
        /// Cancelled only by Dispose; the accessory rule and the timed credit check it and stop
        /// posting afterwards.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Open game-stream sessions keyed by remote device id, each holding its start time and the
        /// device OS in Context.
        /// </summary>
        private readonly Dictionary<string, PostEventTimeTracker> _streamingClients = new Dictionary<string, PostEventTimeTracker>();
        private readonly object _streamingClientsLock = new object();
        /// <summary>
        /// Per-file signature result with the time it was computed, keyed by full path, so
        /// unchanged game files are not checked again on every process event.
        /// </summary>
        private readonly IDictionary<string, FileVerificationResult> _fileVerificationCache = new Dictionary<string, FileVerificationResult>();
        private readonly ProcessMonitor _processMonitor;
        private readonly RewardsConfig _rewardsConfig;
        private readonly Action<RewardsRevMsg> _rewardsCommand;
        private readonly Action<RewardsPostEvent> _postEvent;
        private readonly Action<RewardsPostTimedEvent> _postTimedEvent;

        /// <summary>
        /// Unpacks the argument bundle and delegates to the main constructor.
        /// </summary>
        public RewardsChallengesRuleBook(RewardsBgArgs rewardsBgArgs) : this(rewardsBgArgs.rewardsConfig, rewardsBgArgs.rewardsCommand, rewardsBgArgs.postEvent, rewardsBgArgs.postTimedEvent)
        {
        }

        /// <summary>
        /// Cached outcome of the signature checks for one file; lastTimeVerified is compared with
        /// the file's last write time to decide whether the result still holds.
        /// </summary>
        private struct FileVerificationResult
        {
            public DateTime lastTimeVerified;
            public bool passed;
        }

        public RewardsChallengesRuleBook(RewardsConfig rewardsConfig, Action<RewardsRevMsg> rewardsCommand, Action<RewardsPostEvent> postEvent, Action<RewardsPostTimedEvent> postTimedEvent)
        {
            _rewardsConfig = rewardsConfig;
            _rewardsCommand = rewardsCommand;
            _postEvent = postEvent;
            _postTimedEvent = postTimedEvent;

            // Device changes rerun the accessory rule, so attaches and detaches are timed as they
            // happen instead of only on the 15-minute tick.
            OmenHwndSourceHook.Instance.RegisterDeviceChangeEvent(DeviceChangeEventHandler);
            // Only ever turns the overclocking reward events on; nothing here turns them off.
            EnableOverclockingIfSupported();

            _processMonitor = new ProcessMonitor();
            // Unsubscribing first keeps each handler attached only once even if this code runs
            // again on the same monitor.
            _processMonitor.BackgroundProcessStateUpdated -= BackgroundProcessStateUpdated;
            _processMonitor.BackgroundProcessStateUpdated += BackgroundProcessStateUpdated;
            _processMonitor.ProcessForegroundStateChanged -= ForegroundChanged;
            _processMonitor.ProcessForegroundStateChanged += ForegroundChanged;
        }

        public void Dispose()
        {
            // Cancel comes before stopping the timer, so a tick that enters afterwards sees the
            // cancellation and returns without posting.
            _cts.Cancel();
            StopAttachedAccessoriesTimer();
        }

        internal void StartAttachedAccessoriesTimer()
        {
            try
            {
                lock (_attachedAccessoriesLock)
                {
                    // The null check makes repeated logins reuse the running timer instead of
                    // stacking a second one.
                    if (_attachedAccessoriesTimer == null)
                    {
                        //15 minutes
                        _attachedAccessoriesTimer = new System.Timers.Timer(15 * 60 * 1000);
                        _attachedAccessoriesTimer.Elapsed += OnAttachedAccessoriesTimerElapsed;
                        // AutoReset keeps it firing every 900000 ms (15 × 60 × 1000) until
                        // StopAttachedAccessoriesTimer disposes it; each tick runs on a timer
                        // thread and takes the accessory lock.
                        _attachedAccessoriesTimer.AutoReset = true;
                        _attachedAccessoriesTimer.Enabled = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        internal void StopAttachedAccessoriesTimer()
        {
            try
            {
                lock (_attachedAccessoriesLock)
                {
                    if (_attachedAccessoriesTimer != null)
                    {
                        // Stops and disposes under the same lock used by ticks and the accessory
                        // rule, then clears the field so a later login can create a fresh timer;
                        // errors are swallowed.
                        _attachedAccessoriesTimer.Stop();
                        _attachedAccessoriesTimer.Dispose();
                        _attachedAccessoriesTimer = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //****************************************************
        // public/internal functions
        //****************************************************

        public void HandleDeviceStateChangePayloadRewards(DeviceStateChangePayload deviceStateChangePayload)
        {
            // Both rules read the same payload on their own: the first opens or closes a streaming
            // session, the second gives the mobile login credit on Online.
            UseGameStreamRule(deviceStateChangePayload);
            LoginToValvaraCCOnMobileRule(deviceStateChangePayload);
        }

        public async Task HandleLogin()
        {
            // Runs first so accessories that are already attached get an entry with the current
            // start time before the timer begins slicing credit.
            TwoDifferentValvaraAccessoriesAttachedRule();
            StartAttachedAccessoriesTimer();
            
            // Awaited last; a failure inside only shows as a false task result, which is not
            // checked here.
            await Setup3rdPartyAppTracking();
        }

        public void HandleLogout()
        {
            try
            {
                StopAttachedAccessoriesTimer();
                // Open streaming sessions are dropped without posting, so a device that returns to
                // Online after logout finds no entry and earns nothing.
                lock (_streamingClientsLock)
                {
                    _streamingClients.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        public void HandleNewDeviceRegisteredToRewards(CloudDeviceJson isenDeviceJson)
        {
            // Registering a device gives credit only through the chassis-type overload.
            LoginToValvaraCCOnMobileRule(isenDeviceJson);
        }

        public Task Setup3rdPartyAppTracking()
        {
            return _3rdPartyAppLock.RunFuncWithLockAsync(async () =>
            {
                try
                {
                    // Both lists are read up front so the fallback is ready; the list from the
                    // true call is used whenever it is non-empty.
                    var previousSupportedEvents = (await _rewardsConfig.GetSupportedEvents(false)).ToArray();
                    var dbSupportedEvents = (await _rewardsConfig.GetSupportedEvents(true)).ToArray();
                    var supportedEvents = dbSupportedEvents;

                    if (supportedEvents.Length == 0)
                    {
                        //if new list was empty, revert to a previous list if it exists
                        supportedEvents = previousSupportedEvents;
                    }

                    if (supportedEvents.Length == 0)
                    {
                        //nothing can be tracked
                        return true;
                    }

                    // Set when any token is new to CurrentlySupportedGameList, so the update
                    // command goes out at most once per call and only when something changed.
                    bool newUpdatedSupportedEvents = false;
                    foreach (var supportedEvent in supportedEvents)
                    {
                        var supportedProcesses = supportedEvent.Processes;
                        if (supportedProcesses != null)
                        {
                            foreach (var process in supportedProcesses)
                            {
                                // Package name takes precedence over executable name, and the key
                                // is lowercased so it matches the lowercase key built in
                                // ProcessStateUpdated; for example executable "Game.exe" with no
                                // package gives the key "game.exe".
                                var key = (string.IsNullOrEmpty(process.PackageName) ? process.ExecutableName : process.PackageName).ToLowerInvariant();
                                // Keys already tracked are left alone, so refreshing the list
                                // never registers a process twice and never replaces its token.
                                if (!_3rdPartyAppTracking.ContainsKey(key))
                                {
                                    if (_backgroundAppTracking.Contains(key))
                                    {
                                        _processMonitor.AddBackgroundProcessToMonitor(key);
                                    }
                                    else
                                    {
                                        _processMonitor.AddProcessToMonitior(key);
                                    }

                                    _3rdPartyAppTracking[key] = supportedEvent.Token;
                                }

                                // Runs for every process even when its key was already tracked, so
                                // a token is recorded as soon as it appears with any process.
                                if (_rewardsConfig.CurrentlySupportedGameList.Add(supportedEvent.Token))
                                {
                                    newUpdatedSupportedEvents = true;
                                }
                            }
                        }
                    }

                    if (newUpdatedSupportedEvents)
                    {
                        _rewardsCommand.Invoke(new RewardsRevMsg { FuncType = "Command_UpdateSupportedEvents", SendParameter = _rewardsConfig.CurrentlySupportedEvents });
                    }

                    // Monitoring is started after every setup pass, including passes that added
                    // nothing.
                    await _processMonitor.StartMonitoring();

                    // True means setup finished or there was nothing to track; the catch below
                    // turns any failure into false without logging.
                    return true;
                }
                catch (Exception)
                {
                }

                return false;
            });
        }

        //****************************************************
        // private functions
        //****************************************************

        private static bool IsFileSigned(string filePath)
        {
            try
            {
                // Runs the PowerShell Get-AuthenticodeSignature cmdlet for one file path in a
                // runspace created for this call.
                var runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
                var pipeline = runspace.CreatePipeline();
                var command = new Command("Get-AuthenticodeSignature");
                command.Parameters.Add("FilePath", filePath);
                pipeline.Commands.Add(command);
                var results = pipeline.Invoke();
                runspace.Close();
                // The first pipeline result is taken as the signature; an empty result throws
                // here, lands in the catch and returns false.
                var sig = results[0].BaseObject as System.Management.Automation.Signature;
                if (sig == null)
                {
                    return false;
                }
                // Any status other than NotSigned returns true; VerifyGameFolder pairs this with
                // WinTrust.VerifyEmbeddedSignature, so both must pass there.
                return sig.Status != System.Management.Automation.SignatureStatus.NotSigned;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"Error when trying to check if file is signed: {filePath} --> {e.Message}");
            }
            return false;
        }

        private string GetWindowsStoreVerificationPath(string packagePath, string fullpathFile)
        {
            string path;
            // Without a package path the catalog is looked for in an AppxMetadata folder beside
            // the executable, e.g. C:\App\game.exe gives C:\App\AppxMetadata\CodeIntegrity.cat;
            // with a package path, AppxSignature.p7x in the package root is used.
            if (string.IsNullOrEmpty(packagePath))
            {
                path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fullpathFile), @"AppxMetadata", "CodeIntegrity.cat");
            }
            else
            {
                path = System.IO.Path.Combine(packagePath, "AppxSignature.p7x");
            }
            return path;
        }

        private string GetGlyphPath(string fullpathFile)
        {
            var fullGlyphPath = string.Empty;
            var compare = @"\glyph\";
            // IndexOf is an exact match here, so this relies on the caller having lowercased the
            // path.
            int pos = fullpathFile.IndexOf(compare);
            if (pos >= 0)
            {
                // 7 is the length of "\glyph\", so the prefix keeps that folder and its trailing
                // separator: c:\x\glyph\games\a.exe becomes c:\x\glyph\GlyphClientApp.exe. Without
                // the folder the empty string is returned.
                fullGlyphPath = fullpathFile.Substring(0, pos + 7);
                fullGlyphPath = System.IO.Path.Combine(fullGlyphPath, "GlyphClientApp.exe");
            }
            return fullGlyphPath;
        }

        private string GetAeriaPath(string fullpathFile)
        {
            var aeriaPath = fullpathFile;
            // For a game.bin process the Launcher.exe in the same folder is checked instead; any
            // other path is returned unchanged.
            if (fullpathFile.Contains(@"\game.bin"))
            {
                aeriaPath = Path.GetDirectoryName(fullpathFile);
                aeriaPath = Path.Combine(aeriaPath, @"Launcher.exe");
            }

            return aeriaPath;
        }

        private string GetAeriaKeyToLookFor(string fullpathFile)
        {
            // Starts from the path itself, so when no marker matches, the full lowercase path is
            // used as the lookup key.
            var keyToLookFor = fullpathFile;
            if (fullpathFile.Contains(@"\game.bin"))
            {
                // The icon file lying next to a game.bin decides which key it gets; with neither
                // icon present the path stays the key.
                string directory = Path.GetDirectoryName(fullpathFile);
                if (File.Exists(Path.Combine(directory, "tws.ico")))
                {
                    keyToLookFor = "glyph_twinsaga";
                }
                else if (File.Exists(Path.Combine(directory, "aura.ico")))
                {
                    keyToLookFor = "glyph_aurakingdom";
                }
            }
            if (fullpathFile.Contains(@"\game.exe") &&
                File.Exists(Path.Combine(Path.GetDirectoryName(fullpathFile), "Shaiya_web.ico")))
            {
                keyToLookFor = "glyph_shaiya";
            }

            // Checks run in order and later ones override earlier ones, so a path that matches a
            // game.bin marker and also contains ironsight.exe ends with "ironsight".
            if (fullpathFile.Contains(@"\ironsight.exe"))
            {
                keyToLookFor = "ironsight";
            }

            return keyToLookFor;
        }

        /// <summary>
        /// Async void, so callers cannot await it; every exception after the argument checks is
        /// caught and logged here.
        /// </summary>
        private async void ProcessStateUpdated(ProcessMonitorEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Events without a tracking id, full path or process name are dropped without logging.
            if (string.IsNullOrEmpty(args.TrackingId) || string.IsNullOrEmpty(args.FullpathFile) || string.IsNullOrEmpty(args.ProcessName))
            {
                return;
            }

            try
            {
                // TrackingId is the default lookup key, lowercased to match the keys in
                // _3rdPartyAppTracking.
                var keyToLookFor = args.TrackingId.ToLower(CultureInfo.InvariantCulture);
                var fullFilePath = args.FullpathFile.ToLowerInvariant();

                // Handle special case for Minecraft Java Launcher
                if (string.Equals(args.ProcessName, RewardsConstants.JAVA_PROCESS_NAME, StringComparison.OrdinalIgnoreCase))
                {
                    // For a Java process the TrackingId is passed as the main class name; only the
                    // Minecraft client class yields a launcher path, and any other class turns the
                    // path into the empty string.
                    fullFilePath = GetJavaWLauncherPath(keyToLookFor, fullFilePath);
                }
                else if (fullFilePath.Contains(@"\glyph\"))
                {
                    // handle special case for glyph
                    fullFilePath = GetGlyphPath(fullFilePath);
                }
                else if (fullFilePath.Contains(@"\game.bin") || fullFilePath.Contains(@"\game.exe"))
                {
                    // handle special case for aeria games AURA/SHAIYA/TWINSAGA
                    keyToLookFor = GetAeriaKeyToLookFor(fullFilePath);
                    fullFilePath = GetAeriaPath(fullFilePath);
                }

                // Runs under the same lock as Setup3rdPartyAppTracking, so the map is not changed
                // while it is scanned.
                await _3rdPartyAppLock.RunFuncWithLockAsync(() =>
                {
                    //check is store app
                    var windowsStoreVerificationPath = GetWindowsStoreVerificationPath(args.PackagePath, args.FullpathFile);

                    // Keys are stored lowercase and the lookup key is lowercase, so at most one
                    // entry matches.
                    foreach (var supportedEvent in _3rdPartyAppTracking)
                    {
                        if (string.Equals(supportedEvent.Key, keyToLookFor, StringComparison.OrdinalIgnoreCase))
                        {
                            // The signature check on the remapped path runs first; only if it
                            // fails are the SteamPlatform and then EpicPlatform folder checks
                            // tried, and each of those scans files on disk.
                            if (WinTrust.VerifyEmbeddedSignature(fullFilePath, windowsStoreVerificationPath) 
                                || VerifyGameFolder(new SteamPlatform(), fullFilePath)
                                || VerifyGameFolder(new EpicPlatform(), fullFilePath))
                            {
                                var name = supportedEvent.Value;
                                var startTime = args.StartTime;
                                // The timed event spans the process run, e.g. StartTime 10:00 with
                                // a Duration of 30 minutes gives 10:00 to 10:30.
                                var endTime = args.StartTime + args.Duration;

                                _postTimedEvent.Invoke(new RewardsPostTimedEvent { Name = name, StartTime = startTime, EndTime = endTime });
                            }
                        }
                    }
                    return Task.FromResult(true);
                });
            }
            catch (Exception e)
            {
                this.LogError($"RewardsChallengesRulebook::ProcessStateUpdated - Exception {e}");
            }
        }

        private void BackgroundProcessStateUpdated(object sender, ProcessMonitorEventArgs args)
        {
            // Fires and forgets; see ProcessStateUpdated for error handling.
            ProcessStateUpdated(args);
        }

        private void ForegroundChanged(object sender, ForegroundProcessChangedEventArgs fArgs)
        {
            // Only the Last process of a foreground change is passed on; a change without one is
            // ignored.
            if (fArgs.Last == null)
            {
                return;
            }

            ProcessStateUpdated(fArgs.Last);
        }

        private void DeviceChangeEventHandler(DeviceChangeEventObject obj)
        {
            TwoDifferentValvaraAccessoriesAttachedRule();
        }

        private void EnableOverclockingIfSupported()
        {
            // Both the Intel overclocking chipset check and the auto-overclock support check must
            // pass.
            if (DeviceModel.Instance.IsOverclockingChipsetAvailable(Core.Common.Models.ChipsetType.Intel) && OmenHsaClient.IsAutoOCSupported())
            {
                _rewardsConfig.EnableIntelligentOverclockingEventsForRewards(true);
            }
        }

        private string GetGameStreamRuleEventNameFromDeviceOS(string deviceOS)
        {
            // Case is folded with ToLower; any OS other than the three listed gives an empty name,
            // which UseGameStreamRule logs and drops.
            switch (deviceOS.ToLower())
            {
                case "pc":
                    return RewardsSupportedEvents.GameStreamForPcTimedEvent;
                case "android":
                    return RewardsSupportedEvents.GameStreamForAndroidTimedEvent;
                case "ios":
                    return RewardsSupportedEvents.GameStreamForIosTimedEvent;
                default:
                    return string.Empty;
            }
        }

        private string GetJavaWLauncherPath(string className, string processPath)
        {
            if (className.ToLower() == "net.minecraft.client.main.main")
            {
                // Goes four levels up from the process file (its folder, then three parents), e.g.
                // c:\l\r\x\bin\javaw.exe gives c:\l; a missing level gives null and the empty
                // path.
                var minecraftMojangPath = Directory.GetParent(processPath)?.Parent?.Parent?.Parent?.FullName;

                if (minecraftMojangPath != null)
                {
                    return Path.Combine(minecraftMojangPath, RewardsConstants.MINECRAFT_MOJANG_LAUNCHER_NAME);
                }
            }

            return string.Empty;
        }

        private void GiveTimedCreditForValvaraAccessories()
        {
            // Checked first so no credit is posted after Dispose.
            if (_cts.Token.IsCancellationRequested)
            {
                return;
            }

            //are we connected to internet, if not, we do not want to give timed credit for Valvara Accessories
            if (!Core.Utilities.Networking.IsInternetAvailable)
            {
                // Returning before any start time is reset means the next online tick posts the
                // whole span, e.g. attached at 10:00, offline at the 10:15 tick, online at 10:30
                // gives one 10:00–10:30 event.
                return;
            }

            // Loops over the values 0 through count−1 of the enum, casting each index to an
            // accessory type.
            var numOfAccessories = Enum.GetNames(typeof(AccessoryEnums.AccessoryType)).Length;
            for (var i = 0; i < numOfAccessories; i++)
            {
                if (_attachedAccessories.TryGetValue((AccessoryEnums.AccessoryType)i, out var preTracker))
                {
                    var startTime = preTracker.StartTime;
                    // Each tick posts the slice since the last tick and moves the start forward,
                    // e.g. attached at 10:00, ticks at 10:15 and 10:30 post 10:00–10:15 and then
                    // 10:15–10:30.
                    preTracker.StartTime = DateTime.Now;         
                    // The updated tracker is stored back under the same key so the next slice
                    // starts from this tick.
                    _attachedAccessories[(AccessoryEnums.AccessoryType)i] = preTracker;                

                    PostTwoDifferentValvaraAccessoriesAttachedRule((AccessoryEnums.AccessoryType)i, startTime, preTracker.StartTime);
                }
            }
        }

        /// <summary>
        /// Timer entry point; the unlocked version relies on its caller holding
        /// _attachedAccessoriesLock.
        /// </summary>
        private void GiveTimedCreditForValvaraAccessoriesWithLock()
        {
            lock (_attachedAccessoriesLock)
            {
                GiveTimedCreditForValvaraAccessories();
            }
        }

        private void LoginToValvaraCCOnMobileRule(DeviceStateChangePayload deviceStateChangePayload)
        {
            try
            {
                // Same null and empty checks as UseGameStreamRule; a failed check is logged and
                // nothing is posted.
                if (deviceStateChangePayload == null ||
                    string.IsNullOrEmpty(deviceStateChangePayload.DeviceId) ||
                    string.IsNullOrEmpty(deviceStateChangePayload.DeviceOS))
                {
                    this.LogError($"RewardsBg: LoginToValvaraCCOnMobileRule deviceStateChangePayload == null || deviceStateChangePayload.DeviceId is empty || deviceStateChangePayload.DeviceOS is empty");
                    return;
                }
                //On FUT, we get Online first then we get Active, we need to handle both, but only want to give 1 credit
                if (deviceStateChangePayload.NewState == DeviceState.Online)
                {
                    // Only the Online state gives the credit; Active and Background post nothing
                    // here, and OS values other than android and ios are ignored.
                    lock (_streamingClientsLock)
                    {
                        switch (deviceStateChangePayload.DeviceOS.ToLower())
                        {
                            case "android":
                                _postEvent.Invoke(new RewardsPostEvent { Name = RewardsSupportedEvents.OmenCommandCenterOnAndroidMobileEvent, Value = 1, });
                                break;
                            case "ios":
                                _postEvent.Invoke(new RewardsPostEvent { Name = RewardsSupportedEvents.OmenCommandCenterOnIosMobileEvent, Value = 1, });
                                break;
                            default:
                                break;
                        }
                    }
                }              
            }
            catch (Exception e)
            {
                this.LogError($"Error in LoginToValvaraCCOnMobileRule with {e?.Message}");
            }
        }

        private void LoginToValvaraCCOnMobileRule(CloudDeviceJson isenDeviceJson)
        {
            try
            {
                if (isenDeviceJson == null || string.IsNullOrEmpty(isenDeviceJson.chassisType))
                {
                    return;
                }
                // A phone or tablet posts both mobile events, with no OS check; laptop, pc,
                // desktop and unknown types post nothing.
                switch (isenDeviceJson.chassisType.ToLower())
                {
                    case "phone":
                    case "tablet":
                        _postEvent.Invoke(new RewardsPostEvent { Name = RewardsSupportedEvents.OmenCommandCenterOnAndroidMobileEvent, Value = 1, });
                        _postEvent.Invoke(new RewardsPostEvent { Name = RewardsSupportedEvents.OmenCommandCenterOnIosMobileEvent, Value = 1, });
                        break;
                    case "laptop":
                    case "pc":
                    case "desktop":
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                this.LogError($"Exception in LoginToValvaraCCOnMobileRule with {e?.Message}");
            }
        }

        private void OnAttachedAccessoriesTimerElapsed(object sender, ElapsedEventArgs e)
        {
            GiveTimedCreditForValvaraAccessoriesWithLock();
        }

        private void PostTwoDifferentValvaraAccessoriesAttachedRule(AccessoryEnums.AccessoryType accessory, DateTime startTime, DateTime endTime)
        {
            // Only the two listed accessory types have timed events; for any other type the
            // interval is dropped without posting.
            switch (accessory)
            {
                case AccessoryEnums.AccessoryType.OmenReaction:
                    _postTimedEvent.Invoke(new RewardsPostTimedEvent { Name = RewardsSupportedEvents.OmenReactorUseTimedEvent, StartTime = startTime, EndTime = endTime });
                    break;
                case AccessoryEnums.AccessoryType.OmenPhoton:
                    _postTimedEvent.Invoke(new RewardsPostTimedEvent { Name = RewardsSupportedEvents.OmenPhotonUseTimedEvent, StartTime = startTime, EndTime = endTime });
                    break;
                default:
                    break;
            }
        }

        private void TwoDifferentValvaraAccessoriesAttachedRule()
        {
            try
            {
                // Same 0 through count−1 scan as GiveTimedCreditForValvaraAccessories, but it
                // queries the live attach state.
                var numOfAccessories = Enum.GetNames(typeof(AccessoryEnums.AccessoryType)).Length;
                var attachedCount = 0;
                lock (_attachedAccessoriesLock)
                {
                    if (_cts.Token.IsCancellationRequested)
                    {
                        return;
                    }

                    for (var i = 0; i < numOfAccessories; i++)
                    {
                        if (DeviceModel.Instance.IsAccessoryAttached((AccessoryEnums.AccessoryType)i))
                        {
                            attachedCount++;
                            // A new attachment starts timing now; an accessory already tracked
                            // keeps its older start, so no time is lost.
                            if (!_attachedAccessories.ContainsKey((AccessoryEnums.AccessoryType)i))
                            {
                                _attachedAccessories.Add((AccessoryEnums.AccessoryType)i, new PostEventTimeTracker { StartTime = DateTime.Now });
                            }
                        }
                        else
                        {
                            if (_attachedAccessories.TryGetValue((AccessoryEnums.AccessoryType)i, out var preTracker))
                            {
                                // Removed before posting, so the final slice, from the last start
                                // to now, is posted once while the lock is held.
                                _attachedAccessories.Remove((AccessoryEnums.AccessoryType)i);
                                PostTwoDifferentValvaraAccessoriesAttachedRule((AccessoryEnums.AccessoryType)i, preTracker.StartTime, DateTime.Now);
                            }
                        }
                    }
                }

                // Posted on every call that sees two or more attached, so on each login and each
                // device change, outside the lock.
                if (attachedCount >= 2)
                {
                    _postEvent.Invoke(new RewardsPostEvent { Name = RewardsSupportedEvents.ConnectTwoDifferentOmenAccessoriesEvent, Value = 1, });
                }
            }
            catch (Exception)
            {
            }
        }

        private void UseGameStreamRule(DeviceStateChangePayload deviceStateChangePayload)
        {
            try
            {
                if (deviceStateChangePayload == null || 
                    string.IsNullOrEmpty(deviceStateChangePayload.DeviceId) || 
                    string.IsNullOrEmpty(deviceStateChangePayload.DeviceOS))
                {
                    this.LogError($"RewardsBg: UseGameStreamRule deviceStateChangePayload == null || deviceStateChangePayload.DeviceId is empty || deviceStateChangePayload.DeviceOS");
                    return;
                }

                var deviceId = deviceStateChangePayload.DeviceId;
                // Compared with this machine's own device id, so its own state changes never open
                // a session.
                var common = new OCCCommonStore();
                if (deviceId.Equals(common.DeviceId)) //ignore our own deviceId
                {
                    this.LogInfo($"RewardsBg: UseGameStreamRule we see our deviceId, returning");
                    return;
                }

                this.LogError($"RewardsBg: UseGameStreamRule new state is: {deviceStateChangePayload.NewState}");
                lock (_streamingClientsLock)
                {
                    // Background opens a session and Online or Active closes it; other states
                    // change nothing.
                    if (deviceStateChangePayload.NewState == DeviceState.Background)
                    {
                        // A repeated Background keeps the first start time.
                        if (_streamingClients.ContainsKey(deviceId))
                        {
                            this.LogError($"RewardsBg: UseGameStreamRule already have entry for {deviceId}");
                            return;
                        }

                        var deviceOS = deviceStateChangePayload.DeviceOS;
                        var trackingData = new PostEventTimeTracker
                        {
                            StartTime = DateTime.Now,
                            Context = deviceOS
                        };
                        _streamingClients.Add(deviceId, trackingData);
                    }
                    else if (deviceStateChangePayload.NewState == DeviceState.Online || deviceStateChangePayload.NewState == DeviceState.Active)
                    {
                        if (!_streamingClients.TryGetValue(deviceId, out var trackingData))
                        {
                            this.LogError($"RewardsBg: UseGameStreamRule do no see entry for {deviceId}");
                            return;
                        }

                        // Removed before the OS lookup, so an unknown OS still ends the session,
                        // with nothing posted.
                        _streamingClients.Remove(deviceId);

                        var eventName = GetGameStreamRuleEventNameFromDeviceOS(trackingData.Context);
                        if (string.IsNullOrEmpty(eventName))
                        {
                            this.LogError($"RewardsBg: UseGameStreamRule do not understand {trackingData.Context}");
                            return;
                        }

                        // For example, Background at 20:00 and Online at 20:45 from an Android
                        // device posts the Android timed event for 20:00–20:45.
                        _postTimedEvent.Invoke(new RewardsPostTimedEvent { Name = eventName, StartTime = trackingData.StartTime, EndTime = DateTime.Now });
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError($"RewardsChallengesRulebook::UseGameStreamRule - Exception: {e?.Message}");
            }
        }

        private bool VerifyGameFolder(IGamePlatform gamePlatform, string fullFilePath)
        {
            // A platform that is not installed cannot vouch for any folder.
            if (!gamePlatform.IsInstalled())
            {
                return false;
            }

            var processDirectory = System.IO.Path.GetDirectoryName(fullFilePath);
            // Keeps the installation roots that are a prefix of the process folder, compared
            // without case.
            var gameDirs = gamePlatform.GetInstallationDirectories().Where(possibleInstallationDirectory => processDirectory.StartsWith(possibleInstallationDirectory, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (gameDirs.Length == 0)
            {
                // not a game directory.
                return false;
            }

            foreach (var directory in gameDirs)
            {
                //we want all subdirectories of the game install directory
                var subDirs = System.IO.Directory.GetDirectories(directory).Where(gameInstallationDirectory => processDirectory.StartsWith(gameInstallationDirectory, StringComparison.OrdinalIgnoreCase))
                    .ToArray();
                // A root with no child folder on the process path is skipped; e.g. root
                // C:\Lib\common and process folder C:\Lib\common\GameA\bin keep only
                // C:\Lib\common\GameA.
                if (subDirs.Length == 0)
                {
                    continue;
                }

                foreach (var subDirectory in subDirs)
                {
                    // Only names ending in lowercase .dll or .exe are checked, searched through
                    // every subfolder of the game folder; the first file that passes returns true.
                    foreach (var gameFile in System.IO.Directory.EnumerateFiles(subDirectory, "*.*", System.IO.SearchOption.AllDirectories).Where(gameFile => gameFile.EndsWith(".dll") || gameFile.EndsWith(".exe")))
                    {
                        System.IO.FileInfo gameFileInfo = new System.IO.FileInfo(gameFile);
                        try
                        {
                            // The file is opened for reading first; a file that cannot be opened
                            // throws, and the whole check returns false.
                            using (gameFileInfo.OpenRead())
                            {
                                // The result is recomputed when absent or when the file was
                                // written after the cached check, e.g. checked at 09:00 and
                                // updated at 09:30 means it is checked again.
                                if (!_fileVerificationCache.TryGetValue(gameFile, out var fileResult) || (gameFileInfo.LastWriteTime > fileResult.lastTimeVerified))
                                {
                                    // Passing needs both the PowerShell signature status and
                                    // WinTrust.VerifyEmbeddedSignature with no catalog path.
                                    fileResult = new FileVerificationResult() { lastTimeVerified = DateTime.Now, passed = IsFileSigned(gameFile) && WinTrust.VerifyEmbeddedSignature(gameFile, null) };
                                    _fileVerificationCache[gameFile] = fileResult;
                                }

                                if (fileResult.passed)
                                {
                                    return true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            this.LogError($"RewardsChallengesRulebook::{nameof(VerifyGameFolder)} - Exception: {e}");
                            // Any failure, even on one file, ends the search with false instead of
                            // moving on to the next file.
                            return false;
                        }
                    }
                }
            }

            return false;
        }
    }
}
