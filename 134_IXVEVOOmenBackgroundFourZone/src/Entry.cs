/*
 * Runs the keyboard backlight background component: it reapplies the stored zone colors after
 * profile changes, session unlock and shared lighting config changes. It also records the on/off
 * default mode, from the hardware brightness at startup and from FnF4State WMI events. Every
 * reapply is skipped while Windows lighting control is enabled or a Light Studio item is active. A
 * per-session named pipe receives messages that set _backgroundMonitor, which decides whether
 * profile changes are acted on. Color work goes through FourZoneHelper on thread-pool tasks, so
 * the caller is not blocked.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.LightStudio;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Common.WindowsLighting;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Background.FourZone
{
    public class Entry : BaseEntry
    {
        private LightStudioHelper _lightStudioHelper;
        private WindowsLightingHelper _windowsLightingHelper;
        /// <summary>
        /// Starts as WorkingSet, so profile changes are applied until a pipe message sets another
        /// value.
        /// </summary>
        private BackgroundMonitor _backgroundMonitor = BackgroundMonitor.WorkingSet;

        /// <summary>
        /// Static, so it is shared by every instance; Dispose releases and clears it.
        /// </summary>
        public static PipeServerV2 _pipeServer;

        public override bool Initial()
        {
            ProfileManager.Instance.SubscribeProfileChanged(OnProfileChanged);
            // Appending the session id gives each Windows session its own pipe name.
            _pipeServer = new PipeServerV2("IXVEVO.Omen.Background.FourZone" + Process.GetCurrentProcess().SessionId.ToString(), ReceiveMsg);
            _pipeServer.StartServer();

            // Not awaited, so the default mode may be stored after the lighting helpers below are
            // created and after Initial returns.
            Task.Run(async () =>
            {
                // Only the stored default mode is written here and no colors are sent; a failed
                // brightness read returns 0 and so records off mode.
                if ((await FourZoneHelper.GetBrightnessAsync() & FourZoneHelper.Bit7) == 0)  // bit7 means ON or OFF
                {
                    FourZoneHelper.SetDefaultMode(FourZoneConsts.OffMode);
                }
                else
                {
                    FourZoneHelper.SetDefaultMode(FourZoneConsts.StaticMode);
                }
            });

            _lightStudioHelper = new LightStudioHelper("FourZoneKb", SharedConfigsChangedHandler);
            _windowsLightingHelper = new WindowsLightingHelper("FourZoneKb", SharedConfigsChangedHandler);

            return base.Initial();
        }

        public override void WmiEvent(object eventId, object eventData)
        {
            // Event data of 0 stores off mode and any other value stores static mode; the colors
            // and brightness are not changed here.
            if ((int)eventId == (int)WmiEventId.FnF4State)
            {
                if ((int)eventData == 0)
                {
                    FourZoneHelper.SetDefaultMode(FourZoneConsts.OffMode);
                }
                else
                {
                    FourZoneHelper.SetDefaultMode(FourZoneConsts.StaticMode);
                }
            }
        }

        private void OnProfileChanged()
        {
            // backgroundMonitor becomes WorkingSet means OMEN UI exited
            if (!OmenSessionHelper.IsOmenUiRunning || _backgroundMonitor == BackgroundMonitor.WorkingSet)
            {
                this.LogInfo($"[FourZone] {nameof(OnProfileChanged)}", nameof(OnProfileChanged));

                // Zone colors are reapplied only when neither Light Studio nor Windows lighting
                // control is active.
                if (!_lightStudioHelper.IsLightStudioItem && !_windowsLightingHelper.IsWindowsLightingControlEnabled)
                {
                    // Stop and Update zone colors again.
                    Task.Run(() =>
                    {
                        FourZoneHelper.UpdateFourZoneColors();
                    });
                }
            }
        }

        public void ReceiveMsg(object msg)
        {
            // The message's FuncType becomes the monitor state that OnProfileChanged checks.
            var msgRev = (PerseusRevMsg)msg;
            _backgroundMonitor = (BackgroundMonitor)msgRev.FuncType;
        }

        public override void UserUnlock()
        {
            // Same guard as OnProfileChanged but without the UI check, so colors are restored on
            // every unlock unless another lighting owner is active.
            if (!_lightStudioHelper.IsLightStudioItem && !_windowsLightingHelper.IsWindowsLightingControlEnabled)
            {
                Task.Run(() =>
                {
                    FourZoneHelper.UpdateFourZoneColors();
                });
            }
        }

        /// <summary>
        /// Releases only the shared pipe server and always reports success.
        /// </summary>
        public override bool Dispose()
        {
            _pipeServer?.Dispose();
            _pipeServer = null;

            return true;
        }

        private void SharedConfigsChangedHandler()
        {
            this.LogInfo($"[FourZone] {nameof(SharedConfigsChangedHandler)}()", nameof(SharedConfigsChangedHandler));
            this.LogInfo($"[FourZone] _lightStudioHelper.IsLightStudioItem = {_lightStudioHelper.IsLightStudioItem}, _windowsLightingHelper.IsWindowsLightingControlEnabled = {_windowsLightingHelper.IsWindowsLightingControlEnabled}", nameof(SharedConfigsChangedHandler));
            // Windows lighting control takes precedence: while it is enabled nothing is written.
            if (_windowsLightingHelper.IsWindowsLightingControlEnabled)
            {
                return;
            }
            // Without a Light Studio item the stored colors are reapplied; with one, only
            // brightness is set with bit 7 on, and the color buffer is left untouched.
            if (!_lightStudioHelper.IsLightStudioItem)
            {
                Task.Run(() =>
                {
                    FourZoneHelper.UpdateFourZoneColors();
                });
            }
            else
            {
                Task.Run(() =>
                {
                    return FourZoneHelper.SetFnF4StatusAsync(true);
                });
            }
        }
    }
}
