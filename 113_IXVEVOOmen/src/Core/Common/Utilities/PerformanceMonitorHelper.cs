/*
 * Asks a background process, over a named pipe, to start or stop sending one kind of performance
 * data to a named receiver. RegisterPerformanceMonitoring picks the pipe from the data type and
 * the register flag. It then returns at once while a background task waits for the pipe server and
 * sends a single PerseusRevMsg with a bounded number of retries. The Copy_ methods copy each field
 * of one data object into another passed by ref, so a caller can refresh an existing variable in
 * place.
 */
using IXVEVO.Omen.Core.Common.Enums;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Logger;
using System;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace IXVEVO.Omen.Core.Common.Utilities
{
    public class PerformanceMonitorHelper
    {
        public const double DEFAULTPERIOD = 1000; // 1 second
        /// <summary>
        /// Joins the receiver name and the period in a registration parameter, e.g. "X+period1000".
        /// </summary>
        public const string PERIODSPLITTER = "+period";

        public static void RegisterPerformanceMonitoring(bool register, string serverName, PerformanceMonitorRegisterType pmType, double periodInMS = DEFAULTPERIOD)
        {
            // Shared across the retry loop, so all ten attempts are counted once per call.
            int count = 0;
            var pipeName = string.Empty;
            // Each type has one pipe for registration and another for deregistration. The names
            // are used verbatim as the pipe to connect to, so changing one breaks the connection
            // unless the server changes too.
            switch (pmType)
            {
                case PerformanceMonitorRegisterType.GPU_SIMPLE:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.GPU_DETAIL:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Detail.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.GPU.Detail.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.CPU_SIMPLE:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.CPU_DETAIL:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Detail.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU.Detail.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.FAN_NB:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.NB.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.NB.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.FAN_DT:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.DT.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Fan.DT.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.NET_SIMPLE:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.NET.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.NET.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.CPU_POWER:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_POWER.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_POWER.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.CPU_ARCH:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_ARCH.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.CPU_ARCH.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.IR_TEMP_NB:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ir.Temp.NB.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ir.Temp.NB.Degegistration";
                    break;
                case PerformanceMonitorRegisterType.AMBIENT_TEMP_DT:
                    pipeName = register ? "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ambient.Temp.DT.Registration" : "IXVEVO.Omen.Features.Hardware.PerformanceMonitorBg.Ambient.Temp.DT.Degegistration";
                    break;
            }
            // A type with no case leaves pipeName empty, and the call then does nothing.
            if (string.IsNullOrEmpty(pipeName))
            {
                return;
            }
            // Appending the caller's session id targets the server instance in the same session.
            PipeClient client = new PipeClientV3(pipeName + System.Diagnostics.Process.GetCurrentProcess().SessionId, null, false); // Communication with foreground process, use same session id
            // Fire-and-forget: the caller gets no result and cannot tell whether the message was
            // delivered.
            Task.Run(async () =>
            {
                while (true)
                {
                    // No limit applies here: while the server is absent, the task polls every five
                    // seconds for as long as the process lives.
                    if (client.IsServerExist())
                    {
                        PerseusRevMsg revMsg = new PerseusRevMsg();
                        // The enum value goes as the integer function type, which tells the server
                        // which data is meant.
                        revMsg.FuncType = (int)pmType;
                        if (register)
                        {
                            // Registration adds the period in milliseconds, e.g. "Fan+period1000"
                            // for the default. Deregistration sends only the receiver name.
                            revMsg.SendParameter = serverName + PERIODSPLITTER + periodInMS.ToString();
                        }
                        else
                        {
                            revMsg.SendParameter = serverName;
                        }
                        OMENEventSource.Log.Info("RegisterPerformanceMonitoring - sent : " + serverName);
                        // Up to ten sends, one second apart after each failure. A success ends the
                        // loop early.
                        while (count < 10) // retry count = 10
                        {
                            if (await client.SendMsgAsync(revMsg)) // register to background can be none response
                            {
                                OMENEventSource.Log.Info($"RegisterPerformanceMonitoring - sent success , count={count}");
                                break;
                            }
                            else // retry if return false
                            {
                                OMENEventSource.Log.Info($"RegisterPerformanceMonitoring - sent fail , count={count}");
                                count++;
                                await Task.Delay(1000); // delay retry
                            }
                        }
                        // The outer loop ends after the first time the server is found, whether or
                        // not any send succeeded.
                        break;
                    }
                    else
                    {
                        OMENEventSource.Log.Info("RegisterPerformanceMonitoring Server NOT Exist");
                        await Task.Delay(5000); // delay retry and waiting for Omen.Background.exe start up
                    }
                }
            }).ConfigureAwait(false);
        }

        public static void Copy_PerformanceMonitorData_Simple(ref PerformanceMonitorData_Simple data,  PerformanceMonitorData_Simple input)
        {
            // Every field is overwritten, and the data variable itself is kept, so references to
            // the caller's variable see the new values.
            data.BInactive = input.BInactive;
            data.UsageString = input.UsageString;
            data.UsageInt = input.UsageInt;
            data.TemperatureString = input.TemperatureString;
            data.TemperatureInt = input.TemperatureInt;
            data.TemperatureState = input.TemperatureState;
            data.TemperatureRawDouble = input.TemperatureRawDouble;
        }

        public static void Copy_PerformanceMonitorData_Net(ref PerformanceMonitorData_Net data, PerformanceMonitorData_Net input)
        {
            data.UploadDouble = input.UploadDouble;
            data.DownloadDouble = input.DownloadDouble;
        }
        public static void Copy_PerformanceMonitorData_Fan(ref PerformanceMonitorData_Fan data, PerformanceMonitorData_Fan input)
        {
            data.FanSpeed = input.FanSpeed;
            // FanSpeedList is assigned, not copied element by element, within this method.
            data.FanSpeedList = input.FanSpeedList;
        }
    }
}
