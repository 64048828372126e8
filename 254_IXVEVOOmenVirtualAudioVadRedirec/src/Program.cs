/*
 * A helper process that lets only one copy run per machine-wide mutex name, starts logging, and
 * opens named pipes whose names end in the current session id. It then sits in a message loop with
 * no window while the pipe server hands each incoming message to ReceiveMsg. A start command reads
 * the stored microphone settings, picks an effect name and an intensity from them, and starts
 * native processing on a background task. A stop command calls the native stop.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualAudio;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.VirtualAudio.AudioUtility;

namespace IXVEVO.Omen.VirtualAudio.VadRedirectHelper
{
    public class Program
    {
        public const string NVAFX_EFFECT_DENOISER = "denoiser";
        public const string NVAFX_EFFECT_DEREVERB = "dereverb";
        public const string NVAFX_EFFECT_DEREVERB_DENOISER = "dereverb_denoiser";

        /// <summary>
        /// Held in a static field for the whole process, so the mutex object stays alive and the
        /// name stays taken until the process exits.
        /// </summary>
        private static System.Threading.Mutex _mutex = null;
        private static PipeServerV2 _pipeServer = null;
        private static PipeClient _pipeClientUI = null;
        private static PipeClient _pipeClientBG = null;

        /// <summary>
        /// Errors are caught and the method returns false, and Main carries on either way.
        /// </summary>
        private static bool InitializeLog()
        {
            bool done = false;
            try
            {
                string strAppVersion = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).ProductVersion;
                string app = "VirtualAudio" + ".log";
                string lddir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                OMENLogListener.StartTracing(OMENEventSource.Log, lddir, "OGH", app);
                OMENEventSource.Log.Info("VAD Redirect Helper log Start, APP version: " + strAppVersion);
                done = true;
            }
            catch (Exception e) { }

            return done;
        }

        private static bool IsAnotherInstanceRunning(string appName)
        {
            bool aResult;
            // Asks to own the mutex at creation; aResult is false when a mutex with this name
            // already exists, so the method reports true for a second copy.
            _mutex = new System.Threading.Mutex(true, appName, out aResult);
            return !aResult;
        }

        [ExcludeFromCodeCoverage]
        [STAThread]
        public static int Main(string[] args)
        {
            int procedure = -1;

            InitializeLog();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A second copy logs and returns -1 before any pipe is opened.
            if (IsAnotherInstanceRunning("VadRedirectHelper"))
            {
                OMENEventSource.Log.Info("----- program exits");
                return procedure;
            }

            InitializePipe();

            String[] effects;
            // This call only logs the names it reports and does not change which effect is used
            // later.
            Boolean ret = NativeInvoker.GetNVSupportEffects(out effects);
            if (ret)
            {
                foreach (string j in effects)
                {
                    OMENEventSource.Log.Info("NVIDIA audio effects = " + j);
                }
            }

            // Runs the message loop on this thread with no form; control returns, and the process
            // exits with 0, only after the loop ends.
            Application.Run();

            OMENEventSource.Log.Info("----- program exits");

            procedure = 0;

            return procedure;
        }

        private static bool InitializePipe()
        {
            bool done = false;

            try
            {
                // Adding the session id keeps the pipes of separate Windows sessions apart.
                _pipeClientUI = new PipeClientV2(
                    "IXVEVO.Omen.Background.VirtualAudio.UI" + Process.GetCurrentProcess().SessionId,
                    serializer: null,
                    encrypt: false);
                _pipeClientBG = new PipeClientV2(
                    "IXVEVO.Omen.Background.VirtualAudio.BG" + Process.GetCurrentProcess().SessionId,
                    serializer: null,
                    encrypt: false);

                _pipeServer = new PipeServerV2(
                    "IXVEVO.Omen.Background.VirtualAudio.Helper" + Process.GetCurrentProcess().SessionId,
                    new PipeServer.ReceiveMsg(ReceiveMsg),
                    serializer: null,
                    encrypt: false,
                    3);
                _pipeServer.StartServer();

                done = true;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Error(string.Format("InitializePipe exception = {0}", e));
            }

            return done;
        }

        private static void ReceiveMsg(object obj)
        {
            // The cast throws if the server passes anything other than a PerseusRevMsg.
            PerseusRevMsg data = (PerseusRevMsg)obj;

            OMENEventSource.Log.Info("VAD Redirect Helper ReceiveMsg " + ((PipeCommand)data.FuncType).ToString());

            switch ((PipeCommand)data.FuncType)
            {
                case PipeCommand.StartCaptureProcessing:
                    StartCaptureProcessing(data);
                    break;
                case PipeCommand.StopCaptureProcessing:
                    StopCaptureProcessing();
                    break;
                // Failure replies are logged above and then ignored.
                case PipeCommand.StartCaptureProcessingFail:
                case PipeCommand.StopCaptureProcessingFail:
                    break;
                default:
                    break;
            }
        }

        private static void StartCaptureProcessing(PerseusRevMsg message)
        {
            String effect = string.Empty;
            float intensity = 0.0f;
            String captureDevice = message.SendParameter as string;

            Boolean doNoiseReduce = AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalEffect;
            Boolean doRoomEchoReduce = AudioStorageDataHelper.Instance.MicrophoneRoomEchoRemovalEffect;
            // When both flags are set, the combined effect uses the noise removal intensity, not
            // the room echo intensity. Stored settings run from 0 to 100 and are scaled to a
            // fraction: 75 becomes 0.75f. If neither flag is set, effect and intensity keep the
            // values set before the checks, and the native call is still made.
            if (doNoiseReduce && doRoomEchoReduce)
            {
                effect = NVAFX_EFFECT_DEREVERB_DENOISER;
                intensity = AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalIntensity / 100.0f;
            }
            else if (doNoiseReduce)
            {
                effect = NVAFX_EFFECT_DENOISER;
                intensity = AudioStorageDataHelper.Instance.MicrophoneNoiseRemovalIntensity / 100.0f;
            }
            else if (doRoomEchoReduce)
            {
                effect = NVAFX_EFFECT_DEREVERB;
                intensity = AudioStorageDataHelper.Instance.MicrophoneRoomEchoRemovalIntensity / 100.0f;
            }
            // The native start runs on a pool thread, so ReceiveMsg returns without waiting for
            // it. The lambda captures the device, effect and intensity chosen above.
            Task.Run(() =>
            {
                NativeInvoker.StartMicrophoneProcessing(captureDevice, effect, intensity);
            });
        }

        /// <summary>
        /// Makes no check for a running session and passes no device, so it sends the same single
        /// native stop call every time.
        /// </summary>
        private static void StopCaptureProcessing()
        {
            NativeInvoker.StopMicrophoneProcessing();
        }
    }
}
