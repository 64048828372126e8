/*
 * Lazily created singleton that waits until a background performance-control process reports that
 * system information is ready. CheckIsReady registers a callback and starts a pipe server, created
 * only once, whose replies arrive at SystemInformationReady. It then starts a background loop that
 * waits for the other side's pipe server to exist and resends the request every five seconds until
 * a reply sets IsReady. Readiness reaches callers through the callbacks, not through
 * CheckIsReady's return value.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IXVEVO.Omen.OMENOverclockingModule.Commons.ViewModels
{
    public class DataUpdateCheck
    {
        /// <summary>
        /// Sent as the request command and also compared against the reply's FuncType.
        /// </summary>
        private const int SystemInformationGetCommand = 22;

        private PipeServer _pipeServer_CheckSystemInfoReady;
        public delegate void CheckDataReadyHandle(bool isReady);
        /// <summary>
        /// Multicast: each CheckIsReady call with a callback adds one more subscriber, and none are
        /// removed.
        /// </summary>
        private CheckDataReadyHandle CheckDataReadyCallback { get; set; }

        private static DataUpdateCheck _instance;

        public bool IsReady { get; set; }

        public static DataUpdateCheck Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataUpdateCheck();
                }
                return _instance;
            }
        }
        private DataUpdateCheck() {
            IsReady = false;
        }

        /// <summary>
        /// Always returns true. In testing mode it returns at once, without registering the
        /// callback or starting the server or loop.
        /// </summary>
        public bool CheckIsReady(CheckDataReadyHandle callback, bool testing = false)
        {
            if (testing)
            {
                this.LogInfo($"[OMEN OC] GetBgReady unit test trigger, returned~");
                return true;
            }
            if (callback != null)
            {
                CheckDataReadyCallback += callback;
                // Invoking right after adding calls every callback registered so far, each with
                // the current IsReady.
                CheckDataReadyCallback?.Invoke(IsReady);
            }
            
            string checkPipeStr = "PerformanceControlFg" + Process.GetCurrentProcess().SessionId;
            if (_pipeServer_CheckSystemInfoReady == null)
            {
                _pipeServer_CheckSystemInfoReady = new PipeServerV3("IXVEVO.Omen.Overlay.Plugin.PerformanceControlPlugin" + Process.GetCurrentProcess().SessionId, SystemInformationReady, false, null, 3);
                _pipeServer_CheckSystemInfoReady.StartServer();
            }
            
            this.LogInfo($"[OMEN OC] GetBgReady Start");
            // Each call starts its own polling loop.
            Task.Run(async () =>
            {
                await Task.Delay(100);
                PerseusRevMsg message = new PerseusRevMsg();
                message.SendParameter = new PerformanceControlMsg
                {
                    Command = SystemInformationGetCommand,
                    Data = ""
                };

                PipeClient pipePerformanceControlPlugin = new PipeClientV2(checkPipeStr, null, false);
                // While the remote server is absent, the loop rechecks every two seconds and keeps
                // IsReady false.
                while (!pipePerformanceControlPlugin.IsServerExist())
                {
                    await Task.Delay(2000);
                    IsReady = false;
                }

                // The request repeats every five seconds until a reply handled by
                // SystemInformationReady flips IsReady.
                while (!IsReady)
                {
                    this.LogInfo($"[OMEN OC] DataUpdateCheck IsReady == false");
                    await pipePerformanceControlPlugin.SendMsgAsync(message, -1);
                    await Task.Delay(5000);
                }
            });

            return true;
        }

        private void SystemInformationReady(object obj)
        {
            var pcpMessage = (PerseusRevMsg)obj;
            // Any received message sets IsReady, but callbacks run only when its FuncType matches
            // the request command.
            IsReady = true;
            if (pcpMessage.FuncType == SystemInformationGetCommand && CheckDataReadyCallback != null)
            {                
                CheckDataReadyCallback?.Invoke(IsReady);
            }
        }
    }
}
