/*
 * Runs an Intel-only background service that reports the processor's overclocking platform support
 * over named pipes. Initial first calls IntelOCInit. Only when the chipset is Intel and
 * overclocking is supported does it start a pipe server and create a client for a second pipe,
 * both named with the current session ID. An incoming message may re-run IntelOCInit before
 * PipeSendMessage sends the cached _ocSupport value back through the client. _ocSupport and
 * _isDrverInstalled are shared between these calls and refreshed by each IntelOCInit run.
 */
using System.Diagnostics;
using System.Threading;
using IXVEVO.Omen.Background.CalvaVel.Commons;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.IntelSDK;
using IXVEVO.Omen.Core.Common.IntelSDK.Models;
using IXVEVO.Omen.Core.Common.Models;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities.SystemAdvPerformanceHelper.CommonUtilities;
using IXVEVO.Omen.Core.Model.Device.Models;

namespace IXVEVO.Omen.Background.CalvaVel.CPUIntel
{
    internal class CPUIntelBackgroundModel : BaseBackgroundModel
    {
        #region Singleton
        private static CPUIntelBackgroundModel _instance;
        private IIntelOCHelper _intelOCHelper;
        private XTUPlatformSupport _ocSupport;
        private bool _isDrverInstalled = false;

        public static CPUIntelBackgroundModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CPUIntelBackgroundModel();
                }
                return _instance;
            }
        }
        #endregion

        internal void Initial()
        {
            // When the platform is rejected, both pipes stay null, so no messages are ever
            // received or sent.
            if (!IntelOCInit())
            {
                return;
            }

            _bgPipeServer = new PipeServerV2($"IXVEVO.Omen.Background.CalvaVel.CPUIntel{Process.GetCurrentProcess().SessionId}",
                OnBGCPUIntelServerRecive, null ,false,3);
            _bgPipeServer.StartServer();
            _bgPipeClient = new PipeClientV2($"IXVEVO.Omen.OMENOverclockingModule.CPUIntel{Process.GetCurrentProcess().SessionId}", null, false);
        }

        private void OnBGCPUIntelServerRecive(object revMsg)
        {
            var socket = (PerseusRevMsg)revMsg;
            this.LogInfo($"Pipe {socket.FuncType}", "OnBGCPUIntelServerRecive");
            if (socket.FuncType != (int)PipeAPIRevFun.GetXTUPlatformSupportType)
            {
                // Support is checked again when the driver was missing at the last check or the
                // cached result is one of the two default values; any other result is sent as
                // cached.
                if (!_isDrverInstalled)
                {
                    IntelOCInit();
                }
                else
                {
                    switch (_ocSupport)
                    {
                        case XTUPlatformSupport.IPFDefault:
                        case XTUPlatformSupport.FailedDefault:
                            IntelOCInit();
                            break;
                    }
                }
                PipeSendMessage((int)PipeAPISendFun.XTUPlatformSupportTypeSend, _ocSupport);
            }
            
            this.LogInfo($"Pipe process done. [{_ocSupport}]", "OnBGCPUIntelServerRecive");
        }

        private bool IntelOCInit()
        {
            if (DeviceModel.OmenPlatform.ChipsetVendor != ChipsetType.Intel)
            {
                return false;
            }

            if (!DeviceModel.ThisCPUSupportedOC && !IntelOCUtility.Instance.IsNBCPUSupportOC())
            {
                return false;
            }

            _isDrverInstalled = CommonUtility.IsDriverInstalled();
            if (!_isDrverInstalled)
            {
                // A missing driver still counts as success, so the pipes start, but _ocSupport
                // keeps its previous value until a later message retries.
                return true;
            }

            _ocSupport = IntelOCUtility.Instance.IsMSROCSupport(DeviceModel.IsHP, out _intelOCHelper);

            return true;
        }

        private bool PipeSendMessage(int funType, object funBody, bool isAsync = false)
        {
            int retryCount = 0;
            // The server is checked up to 11 times with a one-second sleep after each failure. The
            // eleventh failure makes retryCount 11, which is above 10, so the method returns false
            // after about ten seconds and blocks the caller meanwhile.
            while (true)
            {
                if (_bgPipeClient.IsServerExist())
                    break;

                retryCount++;

                this.LogInfo($"Alex BG Retry PipeClient: {retryCount}", "PipeSendMessage");

                if (retryCount > 10)
                    return false;

                Thread.Sleep(1000);
            }

            this.LogInfo($"Start Send Msg", "PipeSendMessage");

            PerseusRevMsg sendSocket = new PerseusRevMsg();
            sendSocket.FuncType = funType;
            sendSocket.SendParameter = funBody;

            if (!isAsync)
            {
                return _bgPipeClient.SendMsg(sendSocket, -1);
            }
            // This waits on the asynchronous send's result, so both paths return only after the
            // send completes.
            return _bgPipeClient.SendMsgAsync(sendSocket, -1).Result;
        }
    }
}
