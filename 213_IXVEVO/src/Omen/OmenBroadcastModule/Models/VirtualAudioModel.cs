/*
 * Connects the UI to a background virtual-audio helper through a pair of named pipes, both keyed
 * by the current session id. Outgoing commands are wrapped in a PerseusRevMsg with the command's
 * numeric value and a payload. Incoming messages go to the static server callback, which
 * republishes them on a pub/sub event. The class also lists supported capture and render devices,
 * and it can launch EnableOMENAudio.exe either through the launcher RPC or through a shell
 * elevation prompt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Ixvevo.Bridge.Client.SDKs.LauncherSDK;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.VirtualAudio.Enum;
using IXVEVO.Omen.OmenBroadcastModule.Events;
using Newtonsoft.Json;
using Prism.Events;

namespace IXVEVO.Omen.OmenBroadcastModule.Models
{
    public class VirtualAudioModel : IVirtualAudioModel
    {
        private const string OMEN_DEVICE_NAME = "OMEN Cam";

        /// <summary>
        /// Both pipes are static, so every instance shares them; adding the session id separates
        /// users in different sessions.
        /// </summary>
        private static readonly PipeClient _pipeClient = new PipeClientV2("IXVEVO.Omen.Background.VirtualAudio.Helper" + Process.GetCurrentProcess().SessionId);
        private static readonly PipeServer _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.VirtualAudio.UI" + Process.GetCurrentProcess().SessionId, ReceiveMessage);

        public VirtualAudioModel()
        {
            _pipeServer?.StartServer();
        }
        public List<string> GetSupportedCaptureDevice()
        {
            var supportCaptureDevices = VirtualAudio.AudioUtility.AudioDevices.GetSupportedCaptureDevices();
            return supportCaptureDevices;
        }
        public List<string> GetSupportedRenderDevice()
        {
            var supportRenderDevices = VirtualAudio.AudioUtility.AudioDevices.GetSupportedRenderDevices();
            return supportRenderDevices;
        }

        private static void ReceiveMessage(object obj)
        {         
            // Casts the incoming object to PerseusRevMsg, so a message of any other type throws
            // here, and publishes it for subscribers of VirtualAudioNotifyEvent.
            OmenPubSubEventBase<VirtualAudioNotifyEvent<PerseusRevMsg>, PerseusRevMsg>.Instance.Publish((PerseusRevMsg)obj);
        }
        /// <summary>
        /// Fire-and-forget: returns at once, and the caller never sees whether the send succeeded
        /// or how long it waited.
        /// </summary>
        public void SendPipeToHelper(PipeCommand command,object obj = null)
        {
            _ = Task.Run(async () =>
            {
                await SendPipeToHelperAsync(command, obj);
            });
        }

        private async Task SendPipeToHelperAsync(PipeCommand command, object obj = null)
        {
            int retry = 30;
            int count = 0;
            int delay = 1000; // ms
            // Runs up to 30 checks, each failed check followed by a 1 s wait. On the 30th failed
            // check the code logs and gives up without sending, after about 30 s.
            while(count++ < retry)
            {
                if (_pipeClient.IsServerExist())
                {
                    this.LogInfo($"Virtual Audio Model SendPipeToBGAsync Connected: count = {count}");
                    break;
                }
                else
                {
                    await Task.Delay(delay);
                }
                if (count == retry)
                {
                    this.LogError($"Virtual Audio Model SendPipeToBGAsync _pipeClient server not exist");
                    return;
                }
            }

            PerseusRevMsg rev = new PerseusRevMsg{
                FuncType = (int)command,
                SendParameter = obj ?? string.Empty
            };
            await _pipeClient.SendMsgAsync(rev);
            this.LogInfo($"Virtual Audio Model SendPipeToBGAsync _pipeClient sendMsg {command.ToString()}");
        }

        public static async Task<bool> EnableOmenAudioAsync()
        {
            try
            {
                var curModulePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                OMENEventSource.Log.Info($"EnableOMENAudio path = {curModulePath}");
                // Truncates at the last "\OmenCommandCenterApp" and appends the exe name, e.g.
                // "D:\A\OmenCommandCenterApp\M" becomes
                // "D:\A\OmenCommandCenterApp\EnableOMENAudio.exe". If the segment is absent,
                // LastIndexOf returns -1, Substring throws, and the catch returns false.
                var backendPath = curModulePath.Substring(0, curModulePath.LastIndexOf("\\OmenCommandCenterApp")) + "\\OmenCommandCenterApp\\EnableOMENAudio.exe";
                OMENEventSource.Log.Info($"EnableOMENAudio full path = {backendPath}");

                var result = await LauncherHelper.CreateProcess(backendPath, true, false);
                var pid = result.Result.LaunchedPid;
                OMENEventSource.Log.Info($"EnableOmenAudioAsync() Rpc Client result = 0x{result.RpcClientResult.Status:X}");
                // Success requires both an RPC status of 0 and a nonzero launched process id.
                var isSucceed = result.RpcClientResult.Status.Equals(0) && pid != 0;
                if (!isSucceed)
                {
                    OMENEventSource.Log.Error($"EnableOmenAudioAsync() CreateProcess for \"{backendPath}\" failed");
                }
                return isSucceed;
            }
            catch (Exception e)
            {
                OMENEventSource.Log.Info($"EnableOmenAudioAsync() exception: {e}");
                return false;
            }
        }
        public static bool EnableOmenAudioUAC()
        {
            bool retval = true;

            ProcessStartInfo processStartInfo = new ProcessStartInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\EnableOMENAudio.exe");
            processStartInfo.UseShellExecute = true;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.CreateNoWindow = true;
            // With UseShellExecute, the "runas" verb asks Windows to start the exe elevated, which
            // shows a UAC prompt.
            processStartInfo.Verb = "runas";

            try
            {
                Process process = Process.Start(processStartInfo);
                // Blocks the calling thread until the elevated process exits.
                process.WaitForExit();
                int processExitCode = process.ExitCode;
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                int errorCode = e.NativeErrorCode;
                retval = false;
            }

            return retval;
        }
    }
}
