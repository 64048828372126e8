using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualAudio;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;
using IXVEVO.Omen.Core.Logger;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.VirtualAudio.AudioUtility;
using Microsoft.Win32;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IXVEVO.Omen.VirtualAudio.VadRedirectHelper
{
    /// <summary>
    /// Program is both the entry point and the single COM callback object: Instance is given to the
    /// endpoint enumerator as IMMNotificationClient and to session controls as
    /// IAudioSessionEventsHandler, so system device and session events land in these instance
    /// methods, which then work only on static state.
    /// </summary>
    public class Program : IMMNotificationClient, IAudioSessionEventsHandler, IDisposable
    {
        /// <summary>
        /// Fallback returned when a default endpoint can't be read or a name lookup finds no match;
        /// it is never treated specially, so it flows into Contains checks like any other device
        /// name.
        /// </summary>
        public const string DEVICE_UNKNOWN = "DEVICE_UNKNOWN";
        /// <summary>
        /// The length of AUDIO_DEVICE_TYPE_IDENTIFY (13 characters) is what EnumAudioEndpoints
        /// strips from each lowercased endpoint path; the next three are prefixes of Windows
        /// endpoint IDs, where render IDs begin "{0.0.0" and capture IDs "{0.0.1", and "{0.0"
        /// matches both.
        /// </summary>
        public const string AUDIO_DEVICE_TYPE_IDENTIFY = @"swd\mmdevapi\";
        public const string AUDIO_DEVICE_IDENTIFY = @"{0.0";
        public const string AUDIO_CAPTURE_DEVICE_IDENTIFY = @"{0.0.1";
        public const string AUDIO_RENDER_DEVICE_IDENTIFY = @"{0.0.0";

        /// <summary>
        /// Effect names passed to the native start and set-effect calls; GetMicrophoneEffectSetting
        /// and GetSpeakerEffectSetting pick one from the two stored on/off switches.
        /// </summary>
        public const string NVAFX_EFFECT_NONE = "none";
        public const string NVAFX_EFFECT_DENOISER = "denoiser";
        public const string NVAFX_EFFECT_DEREVERB = "dereverb";
        public const string NVAFX_EFFECT_DEREVERB_DENOISER = "dereverb_denoiser";

        /// <summary>
        /// Registry location read by IsModernStandbyPlatform; the platform counts as modern standby
        /// only when the value's text equals MODERN_STANDBY_DATA exactly.
        /// </summary>
        private const string MODERN_STANDBY_KEY = "SYSTEM\\CurrentControlSet\\Control\\Power\\ModernSleep";
        private const string MODERN_STANDBY_VALUE = "EnabledActions";
        private const string MODERN_STANDBY_DATA = "7";

        private const string LogPrefix = "VAD";

        /// <summary>
        /// Assigned before any other static field, so Instance returns this one object, which is
        /// the one registered for endpoint and session callbacks and unregistered by Dispose.
        /// </summary>
        private static readonly Program _instance = new();
        public static Program Instance { get { return _instance ?? new Program(); } }

        /// <summary>
        /// _mutex is held for the whole process so the named mutex from IsAnotherInstanceRunning
        /// stays owned; the pipe fields are set once by InitializePipe, and the BG client is also
        /// handed to AudioSelectedHelper.
        /// </summary>
        private static Mutex _mutex = null;
        private static PipeServerV2 _pipeServer = null;
        private static PipeClient _pipeClientUI = null;
        private static PipeClient _pipeClientBG = null;

        /// <summary>
        /// One mutex serialises microphone start, stop and restart, one keeps monitor ticks from
        /// overlapping, and one serialises speaker work, so microphone and speaker work can run at
        /// the same time.
        /// </summary>
        private static readonly Mutex _microphoneProcessingMutex = new();
        private static readonly Mutex _audioMonitorNotifyMutex = new();
        /// <summary>
        /// Name last handed to native microphone processing; StartMicrophoneProcessing first sets
        /// it to the stored choice and then to the resolved name, and OnMicrophoneStateChanged
        /// compares it with GetActiveMicrophone() to skip restarts that would change nothing.
        /// </summary>
        private static string _captureDevice = string.Empty;
        private static readonly object _captureCacheLock = new();
        private static readonly Mutex _microphoneRestartMutex = new();
        /// <summary>
        /// Last recording state seen by the monitor tick; only a change from this value sends a
        /// leverage command, so each start or stop of recording is reported once.
        /// </summary>
        private static bool _recordingState = false;
        private static readonly Mutex _speakerProcessingMutex = new();
        private static string _renderDevice = string.Empty;
        private static readonly MMDeviceEnumerator _deviceEnum = new();
        private static readonly object _captureDeviceNotifyLock = new();
        private static readonly object _renderDeviceNotifyLock = new();
        /// <summary>
        /// Names of the last default devices seen; OnDefaultSpeakerChanged and
        /// OnDefaultMicrophoneChanged use the old value to tell an unplugged default from a plain
        /// switch, then overwrite it with the new default's name.
        /// </summary>
        private static string _lastDefaultCaptureDevice = GetDefaultCaptureEndpoint();
        private static string _lastDefaultRenderDevice = GetDefaultRenderEndpoint();
        /// <summary>
        /// Map from endpoint ID to device name, refreshed by CacheDevicesName on every state or
        /// default change; entries are overwritten but never removed.
        /// </summary>
        private static Dictionary<string, string> _devicesName = [];
        /// <summary>
        /// Last capture default ID handled by OnDefaultDeviceChanged, so a repeated capture
        /// notification for the same device is ignored; render notifications are not filtered this
        /// way.
        /// </summary>
        private static string _lastDefaultDeviceId = string.Empty;
        /// <summary>
        /// _lastSessionControl is the speaker session registered by SetSpeakerASN, kept so the next
        /// call can unregister it before registering another.
        /// </summary>
        public static AudioSessionControl _lastSessionControl = null;
        public static AudioSessionControl _micSessionControl = null;

        #region PInvoke

        /// <summary>
        /// Native call writes the default endpoint of the given flow into the caller's buffer as
        /// UTF-16 text, limited to size characters, and returns a one-byte bool for success.
        /// </summary>
        [DllImport("IXVEVO.Omen.HPAudioEndpoints.dll", CharSet = CharSet.Unicode, EntryPoint = "GetDefaultAudioEndpoint", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool _GetDefaultAudioEndpoint(int audioFlow, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder device, int size);

        /// <summary>
        /// Returns the string the native side reports; a false return and any exception both give
        /// DEVICE_UNKNOWN, so callers never get null.
        /// </summary>
        public static string GetDefaultCaptureEndpoint()
        {
            try
            {
                // The buffer's capacity of 1024 characters is passed as the limit the native side
                // may write.
                StringBuilder buffer = new(1024);
                if (_GetDefaultAudioEndpoint((int)DataFlow.Capture, buffer, buffer.Capacity))
                {
                    return buffer.ToString();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: NativeInvoker: GetDefaultCaptureEndpoint() failed: {ex}");
            }
            return DEVICE_UNKNOWN;
        }

        /// <summary>
        /// Render-flow counterpart of GetDefaultCaptureEndpoint with the same fallback.
        /// </summary>
        public static string GetDefaultRenderEndpoint()
        {
            try
            {
                StringBuilder buffer = new(1024);
                if (_GetDefaultAudioEndpoint((int)DataFlow.Render, buffer, buffer.Capacity))
                {
                    return buffer.ToString();
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: NativeInvoker: GetDefaultRenderEndpoint() failed: {ex}");
            }
            return DEVICE_UNKNOWN;
        }

        /// <summary>
        /// Native call fills the buffer with every endpoint as entries separated by '|', each entry
        /// holding a name and an endpoint path separated by ';'.
        /// </summary>
        [DllImport("IXVEVO.Omen.HPAudioEndpoints.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumAudioEndpoints", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool _EnumAudioEndpoints([MarshalAs(UnmanagedType.LPWStr)] StringBuilder devices, int len);

        /// <summary>
        /// Builds the name-to-endpoint-ID map that every device lookup here starts from. For an
        /// entry "Speakers;swd\mmdevapi\{0.0.0.00000000}.{guid}" the path is lowercased and its
        /// first 13 characters dropped, giving "{0.0.0.00000000}.{guid}", the form compared with
        /// notification device IDs elsewhere. Only IDs containing "{0.0" are kept, and the first
        /// entry wins when two share a name. An entry without ';' throws, and the catch then
        /// returns an empty map instead of the entries read so far.
        /// </summary>
        public static Dictionary<string, string> EnumAudioEndpoints()
        {
            try
            {
                Dictionary<string, string> smap = [];

                StringBuilder sbuffer = new(10240);
                OMENEventSource.Log.Info($"{LogPrefix}: NativeInvoker: EnumAudioEndpoints()");
                if (_EnumAudioEndpoints(sbuffer, sbuffer.Capacity))
                {
                    string[] strList = sbuffer.ToString().Split('|');
                    foreach (string str in strList)
                    {
                        string[] slist = str.Split(';');
                        string? sdeviceId = slist[1]?.ToLower();

                        if (!smap.ContainsKey(slist[0]) && !string.IsNullOrEmpty(sdeviceId) && sdeviceId.Contains(AUDIO_DEVICE_IDENTIFY))
                        {
                            // Remove cuts a fixed 13 characters whether or not the path actually
                            // starts with that prefix.
                            string? stype = sdeviceId?.Remove(0, AUDIO_DEVICE_TYPE_IDENTIFY.Length);
                            smap.Add(slist[0], stype);
                        }
                    }
                }
                return smap;
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: NativeInvoker: EnumAudioEndpoints() failed: {ex}");
            }
            Dictionary<string, string> ret = [];
            return ret;
        }

        /// <summary>
        /// Starts file tracing into the local application data folder and writes a start line
        /// carrying the product version; any failure is swallowed and shows only as a false return,
        /// which Main ignores.
        /// </summary>
        private static bool InitializeLog()
        {
            bool isSuccess = false;
            try
            {
                string pVer = Process.GetCurrentProcess().MainModule.FileVersionInfo.ProductVersion;
                string pName = "VirtualAudio" + "_.log";
                string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                OMENLogConfig.Instance.StartTracing(OMENTrace.Log, path, "HPOMEN", pName);
                OMENEventSource.Log.Info("----- " + LogPrefix + " Redirect Helper log Start, APP version: " + pVer + " -----");
                isSuccess = true;
            }
            catch (Exception)
            {
            }
            return isSuccess;
        }



        /// <summary>
        /// Creating the named mutex with initial ownership reveals whether another process already
        /// created it; the Mutex is kept in _mutex so this process holds its claim until it exits.
        /// </summary>
        private static bool IsAnotherInstanceRunning(string appName)
        {
            _mutex = new Mutex(true, appName, out bool createdNew);
            return !createdNew;
        }
        #endregion

        [STAThread]
        public static int Main(string[] args)
        {
            // ret stays -1 when a second instance leaves early and becomes 0 only after a normal
            // shutdown.
            int ret = -1;
            InitializeLog();
            InitAudioDeviceNotification();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionTrapper);
            NativeInvoker.ConsoleConfigure();


            Application.EnableVisualStyles();


            Application.SetCompatibleTextRenderingDefault(false);

            // The mutex name has no Global\ prefix, so Windows scopes it to the current session,
            // in line with the session-suffixed pipe names.
            if (IsAnotherInstanceRunning("IXVEVO.OMEN.VadRedirectHelper"))
            {
                OMENEventSource.Log.Info($"{LogPrefix}: IsAnotherInstanceRunning ----- program exits");
                return ret;
            }

            // Pipes come first so ReceiveMsg can accept commands and AudioSelectedHelper has its
            // client; WaitForOmenAudio then blocks, with no timeout, until both helper endpoints
            // are enumerated, so processing starts only after they exist unless the wait throws.
            InitializePipe();
            WaitForOmenAudio();
            CacheDevicesName();
            // The returned tasks are not awaited, so the monitor starts while both pipelines may
            // still be starting under their mutexes.
            StartSpeakerProcessing();
            StartMicrophoneProcessing();
            StartHpVadAudioMonitor();

            // Session lock, logoff and shutdown hand system defaults back to the stored devices,
            // while classic and modern standby stop and restart processing.
            SystemEvents.SessionSwitch += new SessionSwitchEventHandler(SystemEvents_SessionSwitch);
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
            ModernStandbyEvent.Instance.PowerModeChanged += ModernStandbyEvent_PowerModeChanged;
            Application.Run(); // keeps the program running headless

            // Application.Run returns after Application.Exit, which the suspend handler calls;
            // both stops then run together and are waited on before the exit code is set.
            Task t1 = StopSpeakerProcessing();
            Task t2 = StopMicrophoneProcessing();
            t1.Wait();
            t2.Wait();
            OMENEventSource.Log.Info($"{LogPrefix}: ----- program exits");
            ret = 0;
            return ret;
        }


        //This method is invoked when an unhandled exception occurs from the managed
        // code executed in the current appdomain
        private static void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            // as gives null when the thrown object isn't an Exception, and the log line then shows
            // an empty value; this handler only logs and doesn't keep the process alive.
            Exception ex = e.ExceptionObject as Exception;
            OMENEventSource.Log.Error($"UnhandledException: Exception: {ex}");
        }

        #region MAIN

        /// <summary>
        /// Polls every 800 ms, with no upper limit, until the enumeration holds a capture endpoint
        /// and a render endpoint whose names contain AudioDevices.AUDIO_HELPER. Find on a list of
        /// pairs returns a default pair with a null Key when nothing matches, which is what the
        /// null checks test. An exception ends the wait early and Main carries on.
        /// </summary>
        private static void WaitForOmenAudio()
        {
            bool dontexit = false;
            try
            {
                while (!dontexit)
                {
                    Thread.Sleep(800);
                    List<KeyValuePair<string, string>>? devices = EnumAudioEndpoints()
                             .ToList()?.FindAll(x => x.Key.Contains(AudioDevices.AUDIO_HELPER));
                    if (devices != null)
                    {
                        if (devices.Find(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY)).Key != null &&
                        devices?.Find(x => x.Value.Contains(AUDIO_RENDER_DEVICE_IDENTIFY)).Key != null)
                            dontexit = true;
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: WaitForOmenAudio() Exception - {e}");
            }
        }

        /// <summary>
        /// Removes the endpoint registration made by InitAudioDeviceNotification; session
        /// registrations made by the ASN methods are left in place.
        /// </summary>
        public void Dispose()
        {
            _deviceEnum?.UnregisterEndpointNotificationCallback(Instance);
        }

        #region PIPE COMMUNICATE


        /// <summary>
        /// Pipe names end with the Windows session ID, so each logged-on session talks to its own
        /// UI, BG and helper pipes. Two clients are created and a server is started with ReceiveMsg
        /// as its handler; the BG client is then handed to AudioSelectedHelper, which sends the
        /// leverage commands. An exception anywhere in the block leaves that hand-off undone and
        /// gives a false return, which Main ignores.
        /// </summary>
        private static bool InitializePipe()
        {
            bool isSuccess = false;
            try
            {
                _pipeClientUI = new PipeClientV2("IXVEVO.Omen.Background.VirtualAudio.UI" + Process.GetCurrentProcess().SessionId);
                _pipeClientBG = new PipeClientV2("IXVEVO.Omen.Background.VirtualAudio.BG" + Process.GetCurrentProcess().SessionId);
                _pipeServer = new("IXVEVO.Omen.Background.VirtualAudio.Helper" + Process.GetCurrentProcess().SessionId, ReceiveMsg);
                _pipeServer.StartServer();
                isSuccess = true;

                AudioSelectedHelper._pipeClientBG = _pipeClientBG;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: InitializePipe exception = {e}");
            }

            return isSuccess;
        }

        /// <summary>
        /// Maps the incoming FuncType to a PipeCommand and calls the matching method. Tasks
        /// returned by start, stop and restart are dropped, so the handler returns before the work
        /// finishes and the mutexes decide its order. Set-effect and set-intensity calls go
        /// straight to native code without taking a mutex. Unknown commands are logged and ignored.
        /// </summary>
        private static void ReceiveMsg(object obj)
        {
            PerseusRevMsg stPack = (PerseusRevMsg)obj;
            OMENEventSource.Log.Info($"{LogPrefix}: VAD Redirect Helper ReceiveMsg " + ((PipeCommand)stPack.FuncType).ToString());
            switch ((PipeCommand)stPack.FuncType)
            {
                case PipeCommand.StartMicrophoneProcessing:
                    StartMicrophoneProcessing();
                    break;
                case PipeCommand.StopMicrophoneProcessing:
                    StopMicrophoneProcessing();
                    break;
                case PipeCommand.RestartMicrophoneProcessing:
                    RestartMicrophoneProcessing();
                    break;
                case PipeCommand.SetMicrophoneProcessingEffect:
                    SetMicrophoneProcessingEffect();
                    break;
                case PipeCommand.SetMicrophoneProcessingIntensity:
                    SetMicrophoneProcessingIntensity();
                    break;
                case PipeCommand.StartSpeakerProcessing:
                    StartSpeakerProcessing();
                    break;
                case PipeCommand.StopSpeakerProcessing:
                    StopSpeakerProcessing();
                    break;
                case PipeCommand.RestartSpeakerProcessing:
                    RestartSpeakerProcessing();
                    break;
                case PipeCommand.SetSpeakerProcessingEffect:
                    SetSpeakerProcessingEffect();
                    break;
                case PipeCommand.SetSpeakerProcessingIntensity:
                    SetSpeakerProcessingIntensity();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fire-and-forget, so a device notification handler never waits through the UI pipe's
        /// retry delays.
        /// </summary>
        private static void SendPipeToUpdateMicrophone()
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToUiAsync(PipeCommand.UpdateMicrophone);
            });
        }

        private static void SendPipeToUpdateSpeaker()
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToUiAsync(PipeCommand.UpdateSpeaker);
            });
        }

        #endregion

        #region CAPTURE DEVICE
        /// <summary>
        /// Sends only while the UI process is running. Each loop turn checks for the UI server;
        /// when it is missing the method waits 1 s and, after the fifth failed check, logs and
        /// gives up, so the worst case is five checks and about 5 s. Trace: count runs 1 to 5, and
        /// on count 5 with no server the delay runs and count == retry returns. When the server is
        /// found, a message carrying the command and obj, or an empty string, is sent.
        /// </summary>
        private static async Task SendPipeToUiAsync(PipeCommand command, object obj = null)
        {
            int retry = 5;
            int delay = 1000;
            int count = 0;
            if (OmenSessionHelper.IsOmenUiRunning)
            {
                while (count++ < retry)
                {
                    if (!_pipeClientUI.IsServerExist())
                    {
                        await Task.Delay(delay);
                    }
                    else
                    {
                        OMENEventSource.Log.Info($"{LogPrefix}: VAD Redirect Helper SendPipeToBGAsync Connected: count = {count}");
                        break;
                    }
                    if (count == retry)
                    {
                        OMENEventSource.Log.Error($"{LogPrefix}: VAD Redirect Helper SendPipeToBGAsync _pipeClient server not exist");
                        return;
                    }
                }
                PerseusRevMsg pipePack = new()
                {
                    FuncType = (int)command,
                    SendParameter = obj ?? string.Empty
                };
                await _pipeClientUI.SendMsgAsync(pipePack);
                OMENEventSource.Log.Info($"{LogPrefix}: VAD Redirect Helper SendPipeToBGAsync _pipeClient sendMsg {command}");
            }
        }

        /// <summary>
        /// The cache is one string in AudioStorageDataHelper, entries joined with '|'; an empty
        /// string gives an empty list rather than a list with one empty entry. The lock pairs with
        /// the store in SetMicrophoneCacheList.
        /// </summary>
        private static List<string>? GetMicrophoneCacheList()
        {
            lock (_captureCacheLock)
            {

                return AudioStorageDataHelper.Instance.MicrophoneCache != string.Empty ?
                             AudioStorageDataHelper.Instance.MicrophoneCache.Split('|').ToArray()?.ToList() : new();
            }
        }

        /// <summary>
        /// Writes back only when the joined text differs, for ["A", "B"] the text "A|B"; the
        /// comparison is made outside the lock and only the store is inside it.
        /// </summary>
        private static void SetMicrophoneCacheList(List<string> list)
        {
            var cacheLists = string.Join("|", list?.ToArray());

            if (AudioStorageDataHelper.Instance.MicrophoneCache != cacheLists)
            {
                lock (_captureCacheLock)
                {
                    AudioStorageDataHelper.Instance.MicrophoneCache = cacheLists;
                }
            }
        }
        /// <summary>
        /// Resolves the stored microphone choice to a capture device name. It lists capture names
        /// excluding the helper endpoint; with DEFAULT_MICROPHONE it picks the name containing the
        /// system default, otherwise the name containing the stored choice. The last match wins and
        /// no match leaves index 0, the first device: for ["Headset Mic", "Array Mic"] and stored
        /// "Array", index becomes 1. With no capture device left, micList[0] throws, the catch logs
        /// and the fallback string is returned.
        /// </summary>
        private static string GetActiveMicrophone()
        {
            try
            {
                int i = 0, index = 0;
                List<string> micList = new();

                List<KeyValuePair<string, string>>? captureDevices = EnumAudioEndpoints()?.ToList()?
                  .FindAll(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY))?
                  .FindAll(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER));

                captureDevices?.ForEach(x =>
                {
                    micList.Add(x.Key);
                });

                if (AudioStorageDataHelper.Instance.Microphone == AudioDevices.DEFAULT_MICROPHONE)
                {
                    var defaultMic = GetDefaultCaptureEndpoint();
                    micList?.ForEach(x =>
                    {
                        index = x.Contains(defaultMic) ? i : index;
                        i++;
                    });
                }
                else
                {
                    // An empty stored choice never matches, so the first device in the list is
                    // returned.
                    micList?.ForEach(x =>
                    {
                        index = AudioStorageDataHelper.Instance.Microphone != string.Empty &&
                        x.Contains(AudioStorageDataHelper.Instance.Microphone) ? i : index;
                        i++;
                    });
                }

                OMENEventSource.Log.Info($"{LogPrefix}: GetActiveMicrophone() = " + micList[index]);

                return micList[index];
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetActiveMicrophone() COMException - {ce}");
            }
            catch
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetActiveMicrophone() = NULL");
            }
            return "Unkown";
        }

        /// <summary>
        /// Both switches on give dereverb_denoiser with the noise-removal intensity, one on gives
        /// that effect with its own intensity, and none gives "none" with intensity left as passed
        /// in. Intensities are stored as percentages, so 80 becomes 0.8f. Returns false only when
        /// reading storage throws; callers here ignore the result and use whatever was set.
        /// </summary>
        private static bool GetMicrophoneEffectSetting(ref string effect, ref float intensity)
        {
            var isSuccess = false;
            try
            {
                if (AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalEffect &&
                    AudioStorageDataHelper.Instance.MicrophoneRoomEchoRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DEREVERB_DENOISER;
                    intensity = AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalIntensity / 100.0f;
                }
                else if (AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DENOISER;
                    intensity = AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalIntensity / 100.0f;
                }
                else if (AudioStorageDataHelper.Instance.MicrophoneRoomEchoRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DEREVERB;
                    intensity = AudioStorageDataHelper.Instance.MicrophoneRoomEchoRemovalIntensity / 100.0f;
                }
                else
                {
                    effect = NVAFX_EFFECT_NONE;
                }
                isSuccess = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetMicrophoneSetting() exception = {e}");
            }
            return isSuccess;
        }

        /// <summary>
        /// Effect and intensity are read on the calling thread before the task is queued, so a
        /// setting saved after this call isn't seen by this start. _captureDevice takes the stored
        /// choice at once and the resolved name inside the task. Unlike the restart path there is
        /// no catch, so a native failure faults the returned task.
        /// </summary>
        private static Task StartMicrophoneProcessing()
        {
            var effect = string.Empty;
            var intensity = 0.0f;

            _captureDevice = AudioStorageDataHelper.Instance.Microphone;

            GetMicrophoneEffectSetting(ref effect, ref intensity);

            return Task.Run(() =>
            {
                // This serialises start, stop and restart.
                _microphoneProcessingMutex.WaitOne();
                try
                {
                    _captureDevice = GetActiveMicrophone();
                    NativeInvoker.StartMicrophoneProcessing(_captureDevice, effect, intensity);

                    OMENEventSource.Log.Info($"{LogPrefix}: StartMicrophoneProcessing: Setting = " + NativeInvoker.GetSettingListString());
                }
                finally
                {
                    _microphoneProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Waits on the same mutex, so the native stop runs only while no start or restart holds
        /// it.
        /// </summary>
        private static Task StopMicrophoneProcessing()
        {
            return Task.Run(() =>
            {
                _microphoneProcessingMutex.WaitOne();
                try
                {
                    NativeInvoker.StopMicrophoneProcessing();
                }
                finally
                {
                    _microphoneProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Called for device changes, reset flags, resume and pipe commands. The device is resolved
        /// again inside the task, so the stored choice at run time wins, while effect and intensity
        /// are fixed when this method is called.
        /// </summary>
        private static Task RestartMicrophoneProcessing()
        {
            var intensity = 0.0f;
            var effect = string.Empty;

            GetMicrophoneEffectSetting(ref effect, ref intensity);
            return Task.Run(() =>
            {
                // This mutex serialises restarts with start and stop, and the catch keeps a
                // failed restart from faulting the task.
                _microphoneProcessingMutex.WaitOne();
                try
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: RestartMicrophoneProcessing()");
                    NativeInvoker.StopMicrophoneProcessing();
                    // Stop and start sit under one mutex hold with a 10 ms pause between them, so
                    // no other start or stop can run in between.
                    Thread.Sleep(10);
                    _captureDevice = GetActiveMicrophone();
                    NativeInvoker.StartMicrophoneProcessing(_captureDevice, effect, intensity);

                    OMENEventSource.Log.Info($"{LogPrefix}: RestartMicrophoneProcessing: Setting = " + NativeInvoker.GetSettingListString());
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"{LogPrefix}: RestartMicrophoneProcessing() exception = {e}");
                }
                finally
                {
                    _microphoneProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Applies the current effect and intensity to running microphone processing without a
        /// restart; it runs on the pipe thread and takes no mutex.
        /// </summary>
        private static void SetMicrophoneProcessingEffect()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetMicrophoneEffectSetting(ref effect, ref intensity);
            NativeInvoker.SetMicrophoneProcessingEffect(effect, intensity);
        }

        /// <summary>
        /// The effect is recomputed too but only the intensity is passed; with both effects off the
        /// intensity stays 0.
        /// </summary>
        private static void SetMicrophoneProcessingIntensity()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetMicrophoneEffectSetting(ref effect, ref intensity);
            NativeInvoker.SetMicrophoneProcessingIntensity(intensity);
        }

        #endregion

        #region DETECT AUDIO STATE

        /// <summary>
        /// One-shot 200 ms timer: AutoReset is false and the handler re-arms it at its end, so each
        /// tick starts 200 ms after the previous one finished and ticks can't pile up.
        /// </summary>
        private static void StartHpVadAudioMonitor()
        {
            OMENEventSource.Log.Info($"{LogPrefix}: Start IXVEVO Vad Audio Monitor Monitor()");

            System.Timers.Timer timer = new()
            {
                Interval = 200
            };
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnHpVadAudioMonitorEvent);
            timer.AutoReset = false;
            timer.Enabled = true;
        }

        /// <summary>
        /// Each tick reports changes in the native mic-recording state to the background process
        /// and scans the native settings text for reset flags. A "spk_reset_notification":"1" entry
        /// restarts speaker processing and a "mic_reset_notification":"1" entry restarts microphone
        /// processing; both restarts are dropped tasks, so the tick doesn't wait for them.
        /// </summary>
        private static void OnHpVadAudioMonitorEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            _audioMonitorNotifyMutex.WaitOne();

            try
            {
                var timer = source as System.Timers.Timer;

                bool state = NativeInvoker.IsHpVadMicRecording();

                if (state != _recordingState)
                {
                    _recordingState = state;
                    if (_recordingState)
                    {
                        // Leverage commands go out on the thread pool so a slow pipe send doesn't
                        // delay the next poll.
                        _ = Task.Run(() =>
                        {
                            AudioSelectedHelper.SendPipeToBG(PipeCommand.StartVadMicLeverage);
                        });
                    }
                    else
                    {
                        _ = Task.Run(() =>
                        {
                            AudioSelectedHelper.SendPipeToBG(PipeCommand.StopVadMicLeverage);
                        });
                    }
                }
                string settings = NativeInvoker.GetSettingListString();
                if (settings.Contains("\"spk_reset_notification\":\"1\""))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: OnHpVadMicMonitorEvent() Speaker reset notification");
                    _ = RestartSpeakerProcessing();
                }
                if (settings.Contains("\"mic_reset_notification\":\"1\""))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: OnHpVadMicMonitorEvent() Microphone reset notification");
                    _ = RestartMicrophoneProcessing();
                }
                // Re-armed only when everything above returns normally; an exception skips this
                // line, the finally still releases the mutex, and polling then stays stopped.
                timer.Start();
            }
            finally
            {
                _audioMonitorNotifyMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// When the system default capture device is the helper endpoint, makes the device matching
        /// the stored microphone choice the system default; otherwise does nothing. Errors are only
        /// logged. Called on lock, logoff and shutdown.
        /// </summary>
        private static void SwitchToSelectedMicrophone()
        {
            try
            {
                string? defaultDevice = GetDefaultCaptureEndpoint();
                if (defaultDevice != null && defaultDevice.Contains(AudioDevices.AUDIO_HELPER))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: SystemEvents_SessionSwitch() SessionLock - Switch {AudioDevices.AUDIO_HELPER} to "
                        + AudioStorageDataHelper.Instance.Microphone);
                    AudioDevices.SetDefaultAudioDevice(AudioDevices.GetCaptureDevice(AudioStorageDataHelper.Instance.Microphone));
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SwitchToSelectedMicrophone() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SwitchToSelectedMicrophone() exception: {e}");
            }
            return;
        }
        #endregion
        #region RENDER DEVICE


        /// <summary>
        /// Same '|' format as GetMicrophoneCacheList, read without a lock.
        /// </summary>
        private static List<string>? GetSpeakerCacheList()
        {
            return AudioStorageDataHelper.Instance.SpeakerCache != string.Empty ?
                   AudioStorageDataHelper.Instance.SpeakerCache.Split('|').ToArray().ToList() : new();
        }

        /// <summary>
        /// Writes only on change and, unlike the microphone cache, without taking a lock.
        /// </summary>
        private static void SetSpeakerCacheList(List<string> list)
        {
            var cacheLists = string.Join("|", list?.ToArray());

            if (AudioStorageDataHelper.Instance.SpeakerCache != cacheLists)
            {
                AudioStorageDataHelper.Instance.SpeakerCache = cacheLists;
            }
        }
        /// <summary>
        /// Render counterpart of GetActiveMicrophone, keyed on the stored speaker: the last name
        /// match wins, no match gives the first speaker, and an empty list gives the fallback
        /// string through the catch.
        /// </summary>
        private static string GetActiveSpeaker()
        {
            try
            {
                int i = 0, index = 0;
                List<string> speakerList = new();

                EnumAudioEndpoints()?
                    .ToList()?
                    .FindAll(x => x.Value.Contains(AUDIO_RENDER_DEVICE_IDENTIFY))?
                    .FindAll(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER))?
                    .ForEach(x => speakerList.Add(x.Key));

                if (AudioStorageDataHelper.Instance.Speaker == AudioDevices.DEFAULT_SPEAKER)
                {
                    string defaultSpeaker = GetDefaultRenderEndpoint();
                    speakerList?.ForEach(x =>
                    {
                        index = x.Contains(defaultSpeaker) ? i : index;
                        i++;
                    });
                }
                else
                {
                    speakerList?.ForEach(x =>
                    {
                        index = AudioStorageDataHelper.Instance.Speaker != string.Empty &&
                        x.Contains(AudioStorageDataHelper.Instance.Speaker) ? i : index;
                        i++;
                    });
                }
                OMENEventSource.Log.Info($"{LogPrefix}: GetActiveSpeaker() = " + speakerList[index]);
                return speakerList[index];
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetActiveSpeaker() COMException - {ce}");
            }
            catch
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetActiveSpeaker() = NULL");
            }

            return "Unkown";
        }

        /// <summary>
        /// Same mapping as GetMicrophoneEffectSetting, read from the speaker switches and
        /// intensities.
        /// </summary>
        private static bool GetSpeakerEffectSetting(ref string effect, ref float intensity)
        {
            var isSuccess = false;
            try
            {
                if (AudioStorageDataHelper.Instance.SpeakerNoiseRemovalEffect &&
                    AudioStorageDataHelper.Instance.SpeakerRoomEchoRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DEREVERB_DENOISER;
                    intensity = AudioStorageDataHelper.Instance.SpeakerNoiseRemovalIntensity / 100.0f;
                }
                else if (AudioStorageDataHelper.Instance.SpeakerNoiseRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DENOISER;
                    intensity = AudioStorageDataHelper.Instance.SpeakerNoiseRemovalIntensity / 100.0f;
                }
                else if (AudioStorageDataHelper.Instance.SpeakerRoomEchoRemovalEffect)
                {
                    effect = NVAFX_EFFECT_DEREVERB;
                    intensity = AudioStorageDataHelper.Instance.SpeakerRoomEchoRemovalIntensity / 100.0f;
                }
                else
                {
                    effect = NVAFX_EFFECT_NONE;
                }
                isSuccess = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: GetSpeakerEffectSetting() exception = {e}");
            }
            return isSuccess;
        }

        /// <summary>
        /// Besides resolving and starting, it moves session-event registration to the resolved
        /// speaker through SetSpeakerASN before the native start; that result is ignored, so a
        /// failed registration doesn't stop processing.
        /// </summary>
        private static Task StartSpeakerProcessing()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetSpeakerEffectSetting(ref effect, ref intensity);
            return Task.Run(() =>
            {
                _speakerProcessingMutex.WaitOne();
                try
                {
                    _renderDevice = GetActiveSpeaker();
                    _ = SetSpeakerASN(_renderDevice);
                    NativeInvoker.StartSpeakerProcessing(_renderDevice, effect, intensity);
                    OMENEventSource.Log.Info($"{LogPrefix}: StartSpeakerProcessing: Settings = " + NativeInvoker.GetSettingListString());
                }
                finally
                {
                    _speakerProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Used by Main on exit and by both suspend handlers, which wait on the returned task.
        /// </summary>
        private static Task StopSpeakerProcessing()
        {
            return Task.Run(() =>
            {
                _speakerProcessingMutex.WaitOne();
                try
                {
                    NativeInvoker.StopSpeakerProcessing();
                }
                finally
                {
                    _speakerProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Same stop, 10 ms pause, resolve and start sequence as the microphone restart, plus
        /// session re-registration, under the speaker mutex. Format-change disconnects, reset
        /// flags, device changes and resume all end here.
        /// </summary>
        private static Task RestartSpeakerProcessing()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetSpeakerEffectSetting(ref effect, ref intensity);
            return Task.Run(() =>
            {
                _speakerProcessingMutex.WaitOne();
                try
                {
                    NativeInvoker.StopSpeakerProcessing();
                    Thread.Sleep(10);
                    _renderDevice = GetActiveSpeaker();
                    _ = SetSpeakerASN(_renderDevice);
                    NativeInvoker.StartSpeakerProcessing(_renderDevice, effect, intensity);
                    OMENEventSource.Log.Info($"{LogPrefix}: RestartSpeakerProcessing: Settings = " + NativeInvoker.GetSettingListString());
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"{LogPrefix}: RestartSpeakerProcessing() exception = {e}");
                }
                finally
                {
                    _speakerProcessingMutex.ReleaseMutex();
                }
            });
        }

        /// <summary>
        /// Applies the speaker effect and intensity without a restart, on the pipe thread and
        /// without the speaker mutex.
        /// </summary>
        private static void SetSpeakerProcessingEffect()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetSpeakerEffectSetting(ref effect, ref intensity);
            NativeInvoker.SetSpeakerProcessingEffect(effect, intensity);
        }

        private static void SetSpeakerProcessingIntensity()
        {
            float intensity = 0.0f;
            string effect = string.Empty;
            GetSpeakerEffectSetting(ref effect, ref intensity);
            NativeInvoker.SetSpeakerProcessingIntensity(intensity);
        }

        /// <summary>
        /// Render counterpart of SwitchToSelectedMicrophone, using the stored speaker choice.
        /// </summary>
        private static void SwitchToSelectedSpeaker()
        {
            try
            {
                string? defaultDevice = GetDefaultRenderEndpoint();
                if (defaultDevice != null && defaultDevice.Contains(AudioDevices.AUDIO_HELPER))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: SwitchToSelectedSpeaker() SessionLock - Switch {AudioDevices.AUDIO_HELPER} to " + AudioStorageDataHelper.Instance.Speaker);
                    AudioDevices.SetDefaultAudioDevice(AudioDevices.GetRenderDevice(AudioStorageDataHelper.Instance.Speaker));
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SwitchToSelectedSpeaker() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SwitchToSelectedSpeaker() exception - {e}");
            }
            return;
        }

        #endregion

        #endregion

        #region NOTIFICATION


        /// <summary>
        /// Initializes the audio device notification.
        /// </summary>
        /// <returns>true if it succeeds, false if it fails.</returns>
        private static bool InitAudioDeviceNotification()
        {
            // Registers the singleton, so notifications reach the instance methods below until
            // Dispose; a failure is logged and Main ignores the result.
            bool isSuccess = false;
            try
            {
                _deviceEnum?.RegisterEndpointNotificationCallback(Instance); // (IMMNotificationClient)
                isSuccess = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: InitAudioDeviceNotification exception: {e}");
            }
            return isSuccess;
        }

        /// <summary>
        /// Additions are not handled here; state changes and default changes drive all device
        /// logic.
        /// </summary>
        public void OnDeviceAdded(string deviceId)
        {

        }

        public void OnDeviceRemoved(string deviceId)
        {
            try
            {
                var defaultMic = AudioStorageDataHelper.Instance.Microphone;
                var defaultSpeaker = AudioStorageDataHelper.Instance.Speaker;
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDeviceRemoved() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDeviceRemoved() exception - {e}");
            }
        }

        /// <summary>
        /// Looks up the device's flow with a new enumerator, refreshes the name cache and hands off
        /// by flow; the capture branch tells the UI here, while the speaker branch does so inside
        /// OnSpeakerStateChanged. A device that can't be opened throws and is only logged.
        /// </summary>
        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            OMENEventSource.Log.Info($"{LogPrefix}: OnDeviceStateChanged() Device Id -->" + deviceId + " : Device State " + newState);
            try
            {

                var deviceCollection = new MMDeviceEnumerator();
                DataFlow dataFlow = deviceCollection.GetDevice(deviceId).DataFlow;
                CacheDevicesName();
                if (dataFlow == DataFlow.Render)
                {
                    OnSpeakerStateChanged(deviceId, newState);
                }
                else if (dataFlow == DataFlow.Capture)
                {
                    OnMicrophoneStateChanged(deviceId, newState);
                    SendPipeToUpdateMicrophone();
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDeviceStateChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDeviceStateChanged() exception = {e}");
            }
        }

        /// <summary>
        /// Decides whether a speaker appearing or disappearing changes the stored choice. It finds
        /// the device's name by endpoint ID (DEVICE_UNKNOWN if absent), checks whether that name
        /// contains the stored speaker, and looks for it in the speaker cache. The cache is written
        /// back after the switch on every path that doesn't throw.
        /// </summary>
        private static void OnSpeakerStateChanged(string deviceId, DeviceState newState)
        {
            try
            {
                Thread.Sleep(50);
                List<KeyValuePair<string, string>>? devices = EnumAudioEndpoints()?.ToList()?
                    .FindAll(x => x.Value.Contains(AUDIO_RENDER_DEVICE_IDENTIFY));
                string deviceName = devices?.Find(x => x.Value.Contains(deviceId)).Key ?? DEVICE_UNKNOWN;
                var storedDevice = AudioStorageDataHelper.Instance.Speaker;

                bool storedDeviceFound = false;
                if (!string.IsNullOrEmpty(storedDevice))
                {
                    storedDeviceFound = deviceName?.Contains(storedDevice) == true;
                }

                List<string>? devCacheList = GetSpeakerCacheList();
                // cacheDevIndex is a nullable int; a null cache gives null, and comparisons with
                // null are false, so neither the restore nor isNewDevDefault can trigger.
                var cacheDevIndex = devCacheList?.FindIndex(x => x.Contains(deviceName));

                string defaultDevice = GetDefaultRenderEndpoint();
                // True when the cached entry equals the current default render name exactly; the
                // Active branch then leaves the stored choice alone.
                bool isNewDevDefault = cacheDevIndex >= 0 && devCacheList[(int)cacheDevIndex] == defaultDevice;
                OMENEventSource.Log.Info($"{LogPrefix}: OnSpeakerStateChanged() deviceName = {deviceName}, newState = {newState}");
                OMENEventSource.Log.Info($"{LogPrefix}: OnSpeakerStateChanged() AudioStorageDataHelper.Instance.Speaker = " + AudioStorageDataHelper.Instance.Speaker);
                switch (newState)
                {
                    case DeviceState.Active:
                        OMENEventSource.Log.Info($"{LogPrefix}: OnSpeakerStateChanged() storedDeviceFound = {storedDeviceFound}");
                        // A returning device found in the cache becomes the stored speaker again,
                        // and the cache is cut from its index to the end. For cache ["Headset",
                        // "Dock"] with "Dock" returning, index 1 makes "Dock" stored and leaves
                        // ["Headset"]; with "Headset" returning, index 0 empties the cache.
                        if (cacheDevIndex >= 0 && !isNewDevDefault)
                        {
                            AudioStorageDataHelper.Instance.Speaker = devCacheList[(int)cacheDevIndex];
                            devCacheList.RemoveRange((int)cacheDevIndex, devCacheList.Count - (int)cacheDevIndex);
                            _ = RestartSpeakerProcessing();
                        }
                        SendPipeToUpdateSpeaker();
                        break;

                    case DeviceState.Unplugged:
                    case DeviceState.Disabled:
                    case DeviceState.NotPresent:

                        // Removal of the stored choice demotes the stored speaker to
                        // DEFAULT_SPEAKER. This happens when the last default is not this device.
                        if (storedDeviceFound)
                        {
                            OMENEventSource.Log.Info($"{LogPrefix}: OnSpeakerStateChanged() _lastDefaultRenderDevice = " + _lastDefaultRenderDevice);
                            // This break leaves only the switch: the UI update below is skipped
                            // but the cache is still written after the switch. It is taken when
                            // the last default render name contains this device's name.
                            if (_lastDefaultRenderDevice == null || deviceName == null ||
                            _lastDefaultRenderDevice.Contains(deviceName))
                            {
                                break;
                            }
                            // The displaced choice goes on the end of the cache so the Active
                            // branch can restore it when the device returns.
                            devCacheList.Add(AudioStorageDataHelper.Instance.Speaker);
                            AudioStorageDataHelper.Instance.Speaker = AudioDevices.DEFAULT_SPEAKER;
                            _ = RestartSpeakerProcessing();
                        }
                        SendPipeToUpdateSpeaker();
                        break;

                    // All is a mask value for enumeration rather than a state a device reports, so
                    // it is grouped with unknown values and ignored.
                    case DeviceState.All:
                    default:
                        break;
                }
                SetSpeakerCacheList(devCacheList);
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnSpeakerStateChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnSpeakerStateChanged() exception - {e}");
            }
        }

        /// <summary>
        /// Microphone counterpart of OnSpeakerStateChanged with two differences: a restore restarts
        /// processing only when the resolved microphone differs from _captureDevice, and the unplug
        /// branch compares the last default with the stored choice instead of the device name. It
        /// doesn't tell the UI; OnDeviceStateChanged does that after it returns.
        /// </summary>
        private static void OnMicrophoneStateChanged(string deviceId, DeviceState newState)
        {
            try
            {
                Thread.Sleep(50);
                List<KeyValuePair<string, string>>? devices = EnumAudioEndpoints()?.ToList()
                     ?.FindAll(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY));
                string deviceName = devices?.Find(x => x.Value.Contains(deviceId)).Key ?? DEVICE_UNKNOWN;
                var storedDevice = AudioStorageDataHelper.Instance.Microphone;
                bool storedDeviceFound = false;
                if (!string.IsNullOrEmpty(storedDevice))
                {
                    storedDeviceFound = deviceName?.Contains(storedDevice) == true;
                }
                List<string>? devCacheList = GetMicrophoneCacheList();
                var cacheDevIndex = devCacheList?.FindIndex(x => x.Contains(deviceName));
                string defaultDevice = GetDefaultCaptureEndpoint();
                // if its a new device added and its default, do not switch to it
                // this case happens when motherboard mic present and we connect external mic 
                bool isNewDevDefault = cacheDevIndex >= 0 && devCacheList[(int)cacheDevIndex] == defaultDevice;

                switch (newState)
                {
                    case DeviceState.Active:
                        OMENEventSource.Log.Info($"{LogPrefix}: OnMicrophoneStateChanged() DeviceState.Active");
                        if (cacheDevIndex >= 0 && !isNewDevDefault)
                        {
                            AudioStorageDataHelper.Instance.Microphone = devCacheList[(int)cacheDevIndex];
                            devCacheList.RemoveRange((int)cacheDevIndex, devCacheList.Count - (int)cacheDevIndex);
                            // The lock keeps two notifications from making this comparison at
                            // once; the restart itself still runs later on the thread pool, and
                            // _captureDevice changes only when that task runs.
                            lock (_captureDeviceNotifyLock)
                            {
                                // Only update the VAD if we are going to change the capture device
                                if (_captureDevice != GetActiveMicrophone())
                                {
                                    _ = RestartMicrophoneProcessing();
                                }
                            }
                        }
                        break;

                    case DeviceState.Unplugged:
                    case DeviceState.Disabled:
                    case DeviceState.NotPresent:
                        OMENEventSource.Log.Info($"{LogPrefix}: OnMicrophoneStateChanged() DeviceState.Unplugged");
                        // Demotion needs the removed device to hold the stored choice and the last
                        // default to not contain the stored name; a null last default skips it.
                        // The stored name is then cached and DEFAULT_MICROPHONE becomes the
                        // choice.
                        if (storedDeviceFound && _lastDefaultCaptureDevice != null && !_lastDefaultCaptureDevice.Contains(storedDevice))
                        {
                            devCacheList.Add(AudioStorageDataHelper.Instance.Microphone);
                            AudioStorageDataHelper.Instance.Microphone = AudioDevices.DEFAULT_MICROPHONE;
                            _ = RestartMicrophoneProcessing();
                        }
                        break;

                    case DeviceState.All:
                    default:
                        break;
                }
                SetMicrophoneCacheList(devCacheList);
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnMicrophoneStateChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnMicrophoneStateChanged() exception - {e}");
            }
        }

        /// <summary>
        /// Acts only on the Console role; Windows reports a default change once per role, so the
        /// other roles of the same change are ignored. Helper endpoints get their volume set first.
        /// Render changes are always handled, capture changes only when the ID differs from the
        /// last one seen, and both branches then tell the UI.
        /// </summary>
        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
            try
            {
                OMENEventSource.Log.Info($"{LogPrefix}: OnDefaultDeviceChanged() --> " + flow.ToString() + $" defaultDeviceId={defaultDeviceId}");
                CacheDevicesName();
                if (!string.IsNullOrEmpty(defaultDeviceId) && role == Role.Console)
                {
                    SetDeviceMaxVolume(defaultDeviceId);
                    if (flow == DataFlow.Render)
                    {
                        OnDefaultSpeakerChanged(defaultDeviceId);
                        SendPipeToUpdateSpeaker();
                    }
                    else if (flow == DataFlow.Capture && defaultDeviceId != _lastDefaultDeviceId)
                    {
                        _lastDefaultDeviceId = defaultDeviceId;
                        OnDefaultMicrophoneChanged(defaultDeviceId);
                        SendPipeToUpdateMicrophone();
                    }
                }
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDefaultDeviceChanged() exception={e}");
            }
        }
        /// <summary>
        /// Refreshes _devicesName from one enumeration, capture entries first and render entries
        /// second, keyed by endpoint ID; an ID seen earlier keeps its last name even after the
        /// device is gone.
        /// </summary>
        private static void CacheDevicesName()
        {
            try
            {
                List<KeyValuePair<string, string>>? devList = EnumAudioEndpoints()?.ToList();
                List<KeyValuePair<string, string>>? speakers = devList?.FindAll(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY));
                List<KeyValuePair<string, string>>? microphones = devList?.FindAll(x => x.Value.Contains(AUDIO_RENDER_DEVICE_IDENTIFY)); ;

                speakers?.ForEach(x =>
                {
                    _devicesName[x.Value] = x.Key;
                });
                microphones?.ForEach(x =>
                {
                    _devicesName[x.Value] = x.Key;
                });
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: CacheDevicesName() exception={e}");
            }
        }

        /// <summary>
        /// Applies only to endpoints whose name contains the helper marker: capture is set to 0.75
        /// and render to 1.0 on the 0.0 to 1.0 scalar scale, and other devices are left untouched.
        /// An ID with no enumerated name becomes DEVICE_UNKNOWN and is skipped; a device that can't
        /// be opened throws and is logged.
        /// </summary>
        private static void SetDeviceMaxVolume(string deviceId)
        {
            try
            {
                MMDevice device = new MMDeviceEnumerator().GetDevice(deviceId);
                string deviceName = EnumAudioEndpoints()?.ToList().Find(x => x.Value.Contains(deviceId)).Key ?? DEVICE_UNKNOWN;
                if (deviceName.Contains(AudioDevices.AUDIO_HELPER))
                {
                    device.AudioEndpointVolume.MasterVolumeLevelScalar = (device.DataFlow == DataFlow.Capture) ? 0.75f : 1.0f;
                    OMENEventSource.Log.Info($"{LogPrefix}: SetDeviceMaxVolume() Device= {deviceName} {device.DataFlow}, volume = {device.AudioEndpointVolume.MasterVolumeLevelScalar}, mute = {device.AudioEndpointVolume.Mute}");
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetDeviceMaxVolume() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetDeviceMaxVolume() exception={e}");
            }
        }

        #region DEFAULT SPEAKER 

        /// <summary>
        /// Reconciles the stored speaker with a new system default. It takes one of three cases:
        /// the previous default has disappeared, the new default is in the cache, or a plain
        /// switch. The chosen case updates the stored choice and cache; processing then restarts
        /// when the choice is DEFAULT_SPEAKER or differs from before, and the new default's name is
        /// recorded. The cache is written back after the try, even when a case threw.
        /// </summary>
        private static void OnDefaultSpeakerChanged(string defaultDeviceId)
        {
            string storedDevice = AudioStorageDataHelper.Instance.Speaker;
            List<KeyValuePair<string, string>>? activeSpeakers = EnumAudioEndpoints()?.ToList();
            // The fallback means defaultDevice is never null, so the check below only rejects an
            // empty name; an ID with no enumerated name still goes through as DEVICE_UNKNOWN.
            string defaultDevice = activeSpeakers?.Find(x => x.Value.Contains(defaultDeviceId)).Key ?? DEVICE_UNKNOWN;
            if (!string.IsNullOrEmpty(defaultDevice))
            {
                List<string>? speakerCacheList = GetSpeakerCacheList();
                try
                {
                    List<KeyValuePair<string, string>>? renderDevices = EnumAudioEndpoints()?.ToList()
                      ?.FindAll(x => x.Value.Contains(AUDIO_RENDER_DEVICE_IDENTIFY));

                    // lastDefaultDeviceUnplugged is true when no render device matches the last
                    // default, so the unplug branch runs only then; otherwise the
                    // comeback and default-change branches decide the outcome.
                    bool lastDefaultDeviceUnplugged = renderDevices.FindAll(x => x.Key.Contains(_lastDefaultRenderDevice)).Count == 0;
                    int cacheDevIndex = speakerCacheList.FindIndex(x => x.Contains(defaultDevice));
                    bool comebackDevice = cacheDevIndex >= 0;
                    OMENEventSource.Log.Info($"{LogPrefix}: OnDefaultSpeakerChanged() defaultDevice=" + defaultDevice + ", _lastDefaultRenderDevice=" + _lastDefaultRenderDevice);

                    // Cases to handle
                    // 1. When last default disconnected - will get DefaultMicNull and last plugged device will be the default
                    // 2. If the default is already plugged - we are here because cache had new default selected

                    // last default unplugged and while osc is default
                    if (lastDefaultDeviceUnplugged)
                    {
                        HandleUnplugDefaultSpeakerChanged(defaultDevice, speakerCacheList, renderDevices);
                    }
                    else if (comebackDevice)
                    {
                        //the new default came back online before we've had a chance to implement the redirect. so set to the new
                        // Cache will be default
                        AudioStorageDataHelper.Instance.Speaker = speakerCacheList[cacheDevIndex];
                        // Same restore as a device coming back: for cache ["A", "B", "C"] with "B"
                        // the new default, the stored speaker becomes "B" and the cache becomes
                        // ["A"].
                        speakerCacheList.RemoveRange(cacheDevIndex, speakerCacheList.Count - cacheDevIndex);
                    }
                    else // handles both cached device came back online and we had osc as default
                    {
                        HandleOnDefaultSpeakerChanged(defaultDevice, speakerCacheList, renderDevices);
                    }

                    // A restart also happens when the choice is DEFAULT_SPEAKER and unchanged,
                    // because the device that choice resolves to in GetActiveSpeaker follows the
                    // system default.
                    if (AudioStorageDataHelper.Instance.Speaker == AudioDevices.DEFAULT_SPEAKER ||
                        AudioStorageDataHelper.Instance.Speaker != storedDevice)
                        _ = RestartSpeakerProcessing();

                    // Updated on every path that doesn't throw, so the next change is compared
                    // against this default.
                    _lastDefaultRenderDevice = defaultDevice;
                    OMENEventSource.Log.Info($"{LogPrefix}: OnDefaultSpeakerChanged() _lastDefaultRenderDevice=" + _lastDefaultRenderDevice);
                }
                catch (COMException ce)
                {
                    OMENEventSource.Log.Error($"{LogPrefix}: HandleDefaultSpeakerChanged() COMException - {ce}");
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"HandleDefaultSpeakerChanged() exception={e}");
                }
                SetSpeakerCacheList(speakerCacheList);
            }
        }

        /// <summary>
        /// Handles a default change caused by the previous default disappearing. If the stored
        /// speaker was that default, its name is cached and the choice becomes DEFAULT_SPEAKER or,
        /// when the helper is now default, the first non-helper render device. If the choice was
        /// DEFAULT_SPEAKER and the helper is now default, the first non-helper device is chosen and
        /// DEFAULT_SPEAKER is cached. First throws when no non-helper render device exists; the
        /// catch logs it, and in the first case the cache keeps the pushed name while the choice is
        /// unchanged.
        /// </summary>
        private static void HandleUnplugDefaultSpeakerChanged(string defaultDevice,
                                                              List<string> speakerCacheList, List<KeyValuePair<string, string>> activeSpeakers)
        {
            if (!string.IsNullOrEmpty(defaultDevice))
            {
                try
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleUnplugDefaultSpeakerChanged() defaultDevice=" + defaultDevice);
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleUnplugDefaultSpeakerChanged() Instance.Speaker=" + AudioStorageDataHelper.Instance.Speaker);
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleUnplugDefaultSpeakerChanged() _lastDefaultRenderDevice=" + _lastDefaultRenderDevice);
                    if (AudioStorageDataHelper.Instance.Speaker == _lastDefaultRenderDevice)
                    {
                        // Speaker is is not osc, save the default speaker to 2nd, make current OSC
                        speakerCacheList.Add(_lastDefaultRenderDevice);
                        // The conditional binds looser than ??, so the fallback applies only to
                        // the helper branch: cond ? DEFAULT_SPEAKER : (First(...).Key ??
                        // DEFAULT_SPEAKER).
                        AudioStorageDataHelper.Instance.Speaker = (!defaultDevice.Contains(AudioDevices.AUDIO_HELPER)) ?
                            AudioDevices.DEFAULT_SPEAKER : activeSpeakers.First(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key ?? AudioDevices.DEFAULT_SPEAKER;
                    }
                    else if (AudioStorageDataHelper.Instance.Speaker == AudioDevices.DEFAULT_SPEAKER &&
                        defaultDevice.Contains(AudioDevices.AUDIO_HELPER))
                    {
                        // Speaker is OSC, get 2nd Speaker and switch to it, save OSC to 2nd list
                        string? non_osc = activeSpeakers.First(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key;
                        if (!string.IsNullOrEmpty(non_osc))
                        {
                            AudioStorageDataHelper.Instance.Speaker = non_osc;
                            OMENEventSource.Log.Info($"{LogPrefix}: HandleUnplugDefaultSpeakerChanged() Instance.Speaker=" + AudioStorageDataHelper.Instance.Speaker);
                            speakerCacheList.Add(AudioDevices.DEFAULT_SPEAKER);
                        }
                    }
                }
                catch (COMException ce)
                {
                    OMENEventSource.Log.Error($"{LogPrefix}: HandleUnplugDefaultSpeakerChanged() COMException - {ce}");
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Error($"HandleUnplugDefaultSpeakerChanged() exception={e}");
                }
            }
        }

        /// <summary>
        /// Handles a plain default switch. When the helper becomes default while the choice is
        /// DEFAULT_SPEAKER, the first non-helper render device becomes the choice and
        /// DEFAULT_SPEAKER is cached. When the default moves away from the helper, the first cache
        /// entry containing DEFAULT_SPEAKER is restored and the cache cut there, undoing that step.
        /// Other switches leave the choice and the cache alone.
        /// </summary>
        private static void HandleOnDefaultSpeakerChanged(string defaultDevice,
                                                      List<string> speakerCacheList, List<KeyValuePair<string, string>> activeSpeakers)
        {
            try
            {
                // New default speaker is OSC
                if (!string.IsNullOrEmpty(defaultDevice) && defaultDevice.Contains(AudioDevices.AUDIO_HELPER))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleOnDefaultSpeakerChanged() defaultDevice=" + defaultDevice);
                    if (AudioStorageDataHelper.Instance.Speaker == AudioDevices.DEFAULT_SPEAKER)
                    {
                        string? non_osc = activeSpeakers.First(x => x.Key != null &&
                                                               !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key;
                        if (!string.IsNullOrEmpty(non_osc))
                        {
                            speakerCacheList.Add(AudioDevices.DEFAULT_SPEAKER);
                            AudioStorageDataHelper.Instance.Speaker = non_osc;
                        }
                    }
                }
                else if (_lastDefaultRenderDevice.Contains(AudioDevices.AUDIO_HELPER)) // Last speaker is OSC and default change to non-OSC
                {
                    // For cache ["X", DEFAULT_SPEAKER, "Y"], index 1 makes DEFAULT_SPEAKER the
                    // choice again and leaves ["X"]; with no such entry the index is -1 and
                    // nothing changes.
                    int? cacheIndex = speakerCacheList?.FindIndex(x => x.Contains(AudioDevices.DEFAULT_SPEAKER));
                    if (cacheIndex >= 0)
                    {
                        AudioStorageDataHelper.Instance.Speaker = speakerCacheList[(int)cacheIndex];
                        speakerCacheList.RemoveRange((int)cacheIndex, speakerCacheList.Count - (int)cacheIndex);

                    }
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: HandleOnDefaultSpeakerChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"HandleOnDefaultSpeakerChanged() exception={e}");
            }
        }
        #endregion

        #region DEFAULT MICROPHONE 

        /// <summary>
        /// Microphone counterpart of OnDefaultSpeakerChanged, using one enumeration for both the
        /// name lookup and the capture list. Unlike the speaker side, the cache write and the
        /// update of the last default sit inside the try, so an exception in a case skips both.
        /// </summary>
        private static void OnDefaultMicrophoneChanged(string defaultDeviceId)
        {
            try
            {
                List<KeyValuePair<string, string>>? activeMicrophones = EnumAudioEndpoints()?.ToList();
                string defaultDevice = activeMicrophones?.Find(x => x.Value.Contains(defaultDeviceId)).Key ?? DEVICE_UNKNOWN;
                if (!string.IsNullOrEmpty(defaultDevice))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: OnDefaultMicrophoneChanged() defaultDevice=" + defaultDevice);
                    string storedDevice = AudioStorageDataHelper.Instance.Microphone;
                    List<KeyValuePair<string, string>>? captureDevices = activeMicrophones?.FindAll(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY));

                    // The previous default counts as unplugged when no capture name contains it;
                    // if it holds DEVICE_UNKNOWN, no real name contains it and the unplug path is
                    // taken.
                    bool lastDefaultDeviceUnplugged = captureDevices.FindAll(x => x.Key.Contains(_lastDefaultCaptureDevice)).Count == 0;
                    List<string>? micCacheList = GetMicrophoneCacheList();
                    int cacheDevIndex = micCacheList.FindIndex(x => x.Contains(defaultDevice));
                    bool comebackDevice = cacheDevIndex >= 0;

                    // Cases to handle
                    // 1. When last default disconnected - will get DefaultMicNull and last plugged device will be the default
                    // 2. If the default is already plugged - we are here because cache had new default selected

                    // last default unplugged and while osc is default
                    if (lastDefaultDeviceUnplugged)
                    {
                        HandleUnplugDefaultMicrophoneChanged(defaultDevice, micCacheList, captureDevices);
                    }
                    else if (comebackDevice)
                    {
                        //the new default came backon online before we've hah a chance to implement the redirect. so set to the new
                        // Cache will be default
                        AudioStorageDataHelper.Instance.Microphone = micCacheList[cacheDevIndex];
                        micCacheList.RemoveRange(cacheDevIndex, micCacheList.Count - cacheDevIndex);
                    }
                    else // handles both cached device came back online and we had osc as default
                    {
                        HandleOnDefaultMicrophoneChanged(defaultDevice, micCacheList, captureDevices);
                    }

                    if (AudioStorageDataHelper.Instance.Microphone == AudioDevices.DEFAULT_MICROPHONE ||
                        AudioStorageDataHelper.Instance.Microphone != storedDevice)
                        _ = RestartMicrophoneProcessing();

                    _lastDefaultCaptureDevice = defaultDevice;
                    OMENEventSource.Log.Info($"{LogPrefix}: OnDefaultMicrophoneChanged() _lastDefaultCaptureDevice=" + _lastDefaultCaptureDevice);

                    SetMicrophoneCacheList(micCacheList);
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDefaultMicrophoneChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: OnDefaultMicrophoneChanged() exception={e}");
            }
        }

        /// <summary>
        /// Microphone version of HandleUnplugDefaultSpeakerChanged. The first case uses Find, so
        /// with no non-helper microphone the null Key falls back to DEFAULT_MICROPHONE instead of
        /// throwing, and the choice is set before the old default is cached. The second case uses
        /// First, which throws when only the helper is left; the catch logs it.
        /// </summary>
        private static void HandleUnplugDefaultMicrophoneChanged(string defaultDevice, List<string> micCacheList, List<KeyValuePair<string, string>> activeMicrophones)
        {
            try
            {
                if (!string.IsNullOrEmpty(defaultDevice))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleUnplugDefaultMicrophoneChanged() defaultDevice=" + defaultDevice);
                    if (AudioStorageDataHelper.Instance.Microphone == _lastDefaultCaptureDevice)
                    {
                        // Mic is not osc, save default mic to 2nd, make current OSC
                        AudioStorageDataHelper.Instance.Microphone = (!defaultDevice.Contains(AudioDevices.AUDIO_HELPER)) ?
                            AudioDevices.DEFAULT_MICROPHONE : activeMicrophones.Find(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key ?? AudioDevices.DEFAULT_MICROPHONE;
                        micCacheList.Add(_lastDefaultCaptureDevice);
                    }
                    else if (defaultDevice.Contains(AudioDevices.AUDIO_HELPER) &&
                        AudioStorageDataHelper.Instance.Microphone == AudioDevices.DEFAULT_MICROPHONE)
                    {
                        // Mic is OSC, get 2nd Mic and switch to it, save OSC to 2nd list
                        string? non_osc = activeMicrophones.First(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key;
                        if (!string.IsNullOrEmpty(non_osc))
                        {
                            AudioStorageDataHelper.Instance.Microphone = non_osc;
                            micCacheList.Add(AudioDevices.DEFAULT_MICROPHONE);
                        }
                    }
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: HandleUnplugDefaultMicrophoneChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: HandleUnplugDefaultMicrophoneChanged() exception={e}");
            }
        }

        /// <summary>
        /// Microphone version of HandleOnDefaultSpeakerChanged: a switch to the helper while the
        /// choice is DEFAULT_MICROPHONE selects the first non-helper microphone and caches
        /// DEFAULT_MICROPHONE; a switch away from the helper restores the first cache entry
        /// containing DEFAULT_MICROPHONE and cuts the cache there.
        /// </summary>
        private static void HandleOnDefaultMicrophoneChanged(string defaultDevice, List<string> micCacheList, List<KeyValuePair<string, string>> activeMicrophones)
        {
            try
            {
                if (!string.IsNullOrEmpty(defaultDevice))
                {
                    OMENEventSource.Log.Info($"{LogPrefix}: HandleOnDefaultMicrophoneChanged() defaultDevice=" + defaultDevice);

                    if (defaultDevice.Contains(AudioDevices.AUDIO_HELPER)) // Change from usb to motehrboard mic
                    {
                        if (AudioStorageDataHelper.Instance.Microphone == AudioDevices.DEFAULT_MICROPHONE)
                        {
                            string? non_osc = activeMicrophones.First(x => !x.Key.Contains(AudioDevices.AUDIO_HELPER)).Key;
                            if (!string.IsNullOrEmpty(non_osc))
                            {
                                micCacheList.Add(AudioDevices.DEFAULT_MICROPHONE);
                                AudioStorageDataHelper.Instance.Microphone = non_osc;
                            }
                        }
                    }
                    else if (_lastDefaultCaptureDevice.Contains(AudioDevices.AUDIO_HELPER)) // Last Mic was OSC and default change to non-OSC - usb mic
                    {
                        int? cacheIndex = micCacheList?.FindIndex(x => x.Contains(AudioDevices.DEFAULT_MICROPHONE));
                        if (cacheIndex >= 0)
                        {
                            AudioStorageDataHelper.Instance.Microphone = micCacheList[(int)cacheIndex];
                            micCacheList.RemoveRange((int)cacheIndex, micCacheList.Count - (int)cacheIndex);
                        }
                    }
                }
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: HandleOnDefaultMicrophoneChanged() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: HandleOnDefaultMicrophoneChanged() exception: " + e.Message + ")");
            }
        }
        #endregion
        #endregion

        #region AUDIO SESSION NOTIFICATION }

        /// <summary>
        /// Property changes are ignored; names are refreshed by CacheDevicesName on state and
        /// default changes instead.
        /// </summary>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
        }

        /// <summary>
        /// Moves session-event registration to the given speaker. The previous session is
        /// unregistered first, and _lastSessionControl keeps only the latest registration. The
        /// endpoint ID comes from the first map entry whose name contains renderDevice, and
        /// Instance is registered on the AudioSessionControl of each active render device whose ID
        /// that string contains. With no match the ID becomes DEVICE_UNKNOWN, nothing is registered
        /// and the method still returns true.
        /// </summary>
        public static bool SetSpeakerASN(string renderDevice)
        {
            var isSuccess = false;
            try
            {
                MMDeviceCollection devices = _deviceEnum?.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
                if (_lastSessionControl != null)
                {
                    _lastSessionControl?.UnRegisterEventClient(Instance);
                    _lastSessionControl = null;
                }

                Dictionary<string, string>? enumDevices = EnumAudioEndpoints();
                string renderDeviceName = enumDevices?.ToList()
                                         .Find(x => x.Key.Contains(renderDevice)).Value ?? DEVICE_UNKNOWN;

                foreach (MMDevice device in devices)
                {
                    if (renderDeviceName.Contains(device.ID))
                    {
                        AudioSessionControl session = device.AudioSessionManager.AudioSessionControl;
                        session.RegisterEventClient(Instance);
                        _lastSessionControl = session;
                    }
                }
                isSuccess = true;
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetAudioSessionNotification() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetAudioSessionNotification() exception {e}");
            }
            return isSuccess;
        }

        /// <summary>
        /// Registers Instance on every existing session of the helper capture endpoint and
        /// subscribes to sessions created later on it, so their state changes reach OnStateChanged.
        /// The helper is the first capture entry whose name contains AUDIO_HELPER; without one the
        /// ID is DEVICE_UNKNOWN and nothing is registered.
        /// </summary>
        public static bool SetOmenMicrophoneASN()
        {
            var isSuccess = false;
            try
            {
                MMDeviceCollection devices = _deviceEnum?.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active);
                Dictionary<string, string>? enumDevices = EnumAudioEndpoints();

                List<KeyValuePair<string, string>>? capList = enumDevices?.ToList()?
                    .FindAll(x => x.Value.Contains(AUDIO_CAPTURE_DEVICE_IDENTIFY));
                string capName = capList.Find(x => x.Key.Contains(AudioDevices.AUDIO_HELPER)).Value ?? DEVICE_UNKNOWN;

                foreach (MMDevice device in devices)
                {
                    if (capName.Contains(device.ID))
                    {
                        device.AudioSessionManager.OnSessionCreated += AudioSessionManager_OnSessionCreated;
                        SessionCollection sessions = device.AudioSessionManager.Sessions;
                        for (int i = 0; i < sessions.Count; i++)
                        {
                            sessions[i].RegisterEventClient(Instance);
                        }
                    }
                }
                isSuccess = true;
            }
            catch (COMException ce)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetOmenMicrophoneASN() COMException - {ce}");
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SetOmenMicrophoneASN() exception {e}");
            }
            return isSuccess;
        }

        /// <summary>
        /// Registration runs on the thread pool, outside the session-created callback; the raw
        /// interface is wrapped in an AudioSessionControl so it can be registered like the others.
        /// </summary>
        private static void AudioSessionManager_OnSessionCreated(object sender, IAudioSessionControl newSession)
        {
            _ = Task.Run(() =>
            {
                newSession.GetState(out NAudio.CoreAudioApi.Interfaces.AudioSessionState state);
                OMENEventSource.Log.Info($"{LogPrefix}: OnSessionCreated() newSession state={state}");

                AudioSessionControl session = new(newSession);
                session?.RegisterEventClient(Instance);
            });
        }

        /// <summary>
        /// Every session registered with Instance reports here, so a format-change disconnect on
        /// the speaker session or on a helper microphone session restarts speaker processing; other
        /// reasons are ignored.
        /// </summary>
        public void OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason)
        {
            if (disconnectReason == AudioSessionDisconnectReason.DisconnectReasonFormatChanged)
            {
                OMENEventSource.Log.Info($"{LogPrefix}: OnSessionDisconnected() disconnectReason = {disconnectReason}");
                _ = RestartSpeakerProcessing();
            }
        }
        public void OnVolumeChanged(float volume, bool isMuted)
        {
        }
        public void OnDisplayNameChanged(string displayName)
        {
        }
        public void OnIconPathChanged(string iconPath)
        {
        }
        public void OnChannelVolumeChanged(uint channelCount, IntPtr newVolumes, uint channelIndex)
        {
        }
        public void OnGroupingParamChanged(ref Guid groupingId)
        {
        }
        /// <summary>
        /// Shared by all sessions registered with Instance: an active session sends
        /// StartVadRedirectMicLeverage to the background process and any other state sends
        /// StopVadRedirectMicLeverage, each on the thread pool. With several sessions, whichever
        /// state change is reported last decides the last command sent.
        /// </summary>
        public void OnStateChanged(NAudio.CoreAudioApi.Interfaces.AudioSessionState state)
        {
            if (state == NAudio.CoreAudioApi.Interfaces.AudioSessionState.AudioSessionStateActive)
            {
                _ = Task.Run(() =>
                {
                    AudioSelectedHelper.SendPipeToBG(PipeCommand.StartVadRedirectMicLeverage);
                });
                return;
            }
            _ = Task.Run(() =>
            {
                AudioSelectedHelper.SendPipeToBG(PipeCommand.StopVadRedirectMicLeverage);
            });
        }
        #endregion

        #region SystemEvents

        /// <summary>
        /// Lock and logoff hand the system defaults back from the helper to the stored choices;
        /// unlock and other reasons do nothing.
        /// </summary>
        public static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            //PlanB: Switch the device as per user selection
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                case SessionSwitchReason.SessionLogoff:
                    OMENEventSource.Log.Info($"{LogPrefix}: SystemEvents_SessionSwitch() - {e.Reason}");
                    SwitchToSelectedMicrophone();
                    SwitchToSelectedSpeaker();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same hand-back on logoff and shutdown while the session is ending.
        /// </summary>
        private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionEndReasons.Logoff:
                case SessionEndReasons.SystemShutdown:
                    OMENEventSource.Log.Info($"{LogPrefix}: SystemEvents_SessionEnding() - {e.Reason}");
                    SwitchToSelectedMicrophone();
                    SwitchToSelectedSpeaker();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when the registry value's text equals MODERN_STANDBY_DATA; a missing key or
        /// value gives false, while an exception during the read gives true.
        /// </summary>
        private static bool IsModernStandbyPlatform()
        {
            try
            {
                RegistryKey? key = Registry.LocalMachine.OpenSubKey(MODERN_STANDBY_KEY);
                return key?.GetValue(MODERN_STANDBY_VALUE)?.ToString() == MODERN_STANDBY_DATA;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: IsModernStandbyPlatform exception {e}");
            }
            return true;
        }

        /// <summary>
        /// Classic suspend stops both pipelines, waits for them and calls Application.Exit, so
        /// Main's message loop ends and Main stops both again before the process exits. Resume
        /// restarts the microphone and then the speaker, waiting for each in turn. Other modes are
        /// ignored, and exceptions, including those from the waits, are logged.
        /// </summary>
        public static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            try
            {
                switch (e.Mode)
                {
                    case PowerModes.Suspend:
                        OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power Suspend In");
                        Task? t1 = StopSpeakerProcessing();
                        Task? t2 = StopMicrophoneProcessing();
                        t1?.Wait();
                        t2?.Wait();
                        Application.Exit();
                        OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power Suspend Out");
                        break;
                    case PowerModes.Resume:
                        OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power Resume In");
                        RestartMicrophoneProcessing()?.Wait();
                        RestartSpeakerProcessing()?.Wait();
                        OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power Resume Out");
                        break;
                }
            }
            catch (Exception ex)
            {
                OMENEventSource.Log.Error($"{LogPrefix}: SystemEvents_PowerModeChanged() exception - {ex}");
            }
        }

        /// <summary>
        /// Modern standby stops and restarts processing without ending the message loop: S0Suspend
        /// stops both pipelines and waits, and S0Resume restarts the microphone and then the
        /// speaker, waiting for each.
        /// </summary>
        private static void ModernStandbyEvent_PowerModeChanged(object sender, ModernStandbyEvent.ModernStandbyEventHandler e)
        {
            switch (e)
            {
                case ModernStandbyEvent.ModernStandbyEventHandler.S0Resume:
                    OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power S0Resume In");
                    RestartMicrophoneProcessing()?.Wait();
                    RestartSpeakerProcessing()?.Wait();
                    OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power S0Resume Out");
                    break;
                case ModernStandbyEvent.ModernStandbyEventHandler.S0Suspend:
                    OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power S0Suspend In");
                    Task t1 = StopSpeakerProcessing();
                    Task t2 = StopMicrophoneProcessing();
                    t1?.Wait();
                    t2?.Wait();
                    OMENEventSource.Log.Info($"{LogPrefix}: Stop App Monitor - Power S0Suspend Out");
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
