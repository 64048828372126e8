/*
 * Runs a background lighting service that owns a named-pipe server and an ArticunoLightingControl,
 * and reapplies lighting when session, power and display events arrive. Initial starts the pipe
 * server, then blocks until the controller is initialized. When IsEasterEggMode is set, it first
 * writes a fixed breathing scheme into the controller's storage for each Wake zone and pushes it
 * to the device before the normal reset. Pipe messages, unlock, resume, display-on and
 * input-timer-start events end in ResetLighting, while display off or dimmed, or a stopped input
 * timer, switch every zone but the logo off. IsUserLock suppresses the resume, display-on and
 * input-timer resets.
 */
using IXVEVO.Omen.Core.Background.Basic;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.Lighting.McuChassis;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.ArticunoLighting.Structs;
using IXVEVO.Omen.Features.Services.Profiles.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums;

namespace IXVEVO.Omen.Background.ArticunoLightingBg
{
    public class Entry : BaseEntry
    {
        /// <summary>
        /// used to handle external messages
        /// </summary>
        private PipeServerV2 pipeserver;

        /// <summary>
        /// Created in Initial; every handler dereferences it without a null check, so they rely on
        /// Initial having run first.
        /// </summary>
        private ArticunoLightingControl lightingControl;

        /// <summary>
        /// userLock state
        /// </summary>
        private bool IsUserLock = false;
        /// <summary>
        /// Easter egg mode colors
        /// </summary>
        List<Color> EasterEggColors_1 => new List<Color>()
        {
            new Color() { A = 255,R = 255, G = 16, B = 0 },
            new Color() { A = 255,R = 255, G = 110, B = 0 },
        };
        /// <summary>
        /// Both color sets are expression-bodied properties, so each read builds a new list; the
        /// two sets differ only in the green value of the second color (110 versus 70).
        /// </summary>
        List<Color> EasterEggColors_2 => new List<Color>()
        {
            new Color() { A = 255,R = 255, G = 16, B = 0 },
            new Color() { A = 255,R = 255, G = 70, B = 0 },
        };

        public Entry() { }

        /// <summary>
        /// Easter egg mode Lighting Setting
        /// </summary>
        public void ChangeEasterEggLightingSetting(List<LightingZoneData> zoneDatas)
        {
            // Zones with IsInstall false are only logged, not skipped, so their keys are still
            // written below.
            foreach (var zoneData in zoneDatas)
            {
                if(zoneData.IsInstall == false)
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting {zoneData.Zone} is None","ChangeEasterEggLightingSetting");
                }
                // Only the AC branch is written, so the scheme is stored only under
                // WakeSleepMode.Wake. Example path: "AC\Logo".
                var path1 = Path.Combine(WakeSleepMode.Wake.ToString(), zoneData.Zone.ToString());
                // Each SetValue result only chooses between an info and an error log; a failed
                // write does not stop the later writes for this zone or the next zones.
                if (lightingControl.Storage.SetValue(path1, "Mode", (int)LightingMode.Effect))
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting set {path1} to {LightingMode.Effect}.", "ChangeEasterEggLightingSetting");
                }
                else
                {
                    this.LogError($"ChangeEasterEggLightingSetting set mode name error.", "ChangeEasterEggLightingSetting");
                }

                if (lightingControl.Storage.SetValue(path1, "Effect", (int)AnimationEffect.Breathing))
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting set effect to {AnimationEffect.Breathing}.", "ChangeEasterEggLightingSetting");
                }
                else
                {
                    this.LogError($"ChangeEasterEggLightingSetting set effect error.", "ChangeEasterEggLightingSetting");
                }

                // The breathing parameters sit one level below the zone key, under a subkey named
                // after the effect.
                var path2 = Path.Combine(path1, AnimationEffect.Breathing.ToString());
                if (lightingControl.Storage.SetValue(path2, "Theme", (int)CommonAnimationTheme.Custom))
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting set theme to {CommonAnimationTheme.Custom}.", "ChangeEasterEggLightingSetting");
                }
                else
                {
                    this.LogError($"ChangeEasterEggLightingSetting set theme error.", "ChangeEasterEggLightingSetting");
                }

                if (lightingControl.Storage.SetValue(path2, "Speed", (int)LedRunSpeed.Slow))
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting set speed to {LedRunSpeed.Slow}.", "ChangeEasterEggLightingSetting");
                }
                else
                {
                    this.LogError($"ChangeEasterEggLightingSetting set speed error.", "ChangeEasterEggLightingSetting");
                }

                // The brush list is stored as a JSON string under CustomColors, so whatever reads
                // it back must deserialize the same shape.
                var data = JsonConvert.SerializeObject(SelectColorSet(zoneData.Zone));
                if (lightingControl.Storage.SetValue(path2, "CustomColors", data))
                {
                    this.LogInfo($"ChangeEasterEggLightingSetting set custom color to " + data + ".", "ChangeEasterEggLightingSetting");
                }
                else
                {
                    this.LogError($"ChangeEasterEggLightingSetting set custom color error.", "ChangeEasterEggLightingSetting");
                }
            }
            this.LogInfo($"ChangeEasterEggLightingSetting finished.", "ChangeEasterEggLightingSetting");
        }

        public List<SolidColorBrush> SelectColorSet(LightingZone zone) 
        {
            List<SolidColorBrush> temp = new List<SolidColorBrush>();

            // Logo and InternalBar get the first set and every other zone gets the second, so a
            // zone value added later falls into the second set.
            if (zone == LightingZone.Logo || zone == LightingZone.InternalBar)
            {
                foreach (var item in EasterEggColors_1)
                {
                    temp.Add(new SolidColorBrush(item));
                }
            }
            else
            {
                foreach (var item in EasterEggColors_2)
                {
                    temp.Add(new SolidColorBrush(item));
                }
            }

            return temp;
        }

        /// <summary>
        /// init function is used to start the Driver, please do not forget to have a return True at the end of the init Function
        /// </summary>
        /// <returns></returns>
        public override bool Initial()
        {
            base.Initial();
            // Init PipeServer
            pipeserver = new PipeServerV2("IXVEVO.Omen.Background.ArticunoLightingBg" + System.Diagnostics.Process.GetCurrentProcess().SessionId, ReceiveMsg, null, false, 3);
            pipeserver.StartServer();
            // Init controller
            lightingControl = new ArticunoLightingControl();
            // Wait blocks Initial until initialization, any Easter egg write and the first
            // ResetLighting have finished; Initial then returns true whatever those steps did.
            InitializeLightingControl().Wait();
            return true;
        }

        private async Task InitializeLightingControl()
        {
            lightingControl.Initialize();
            if (IsEasterEggMode)
            {
                this.LogInfo("ArticunoLightingBg Enter the Easter Egg process", nameof(InitializeLightingControl));
                // Only the Wake zone data is rewritten, so the scheme is stored for that mode
                // alone.
                ChangeEasterEggLightingSetting(lightingControl.GetLightingZoneData(WakeSleepMode.Wake));

                lightingControl.ControlDeviceLighting();
                // Leaves a 500 ms gap between pushing the Easter egg scheme with
                // ControlDeviceLighting and the ResetLighting that follows.
                await Task.Delay(500).ConfigureAwait(false);
            }
            await lightingControl.ResetLighting();
        }

        /// <summary>
        /// process for User Unlock
        /// </summary>
        public override void UserUnlock()
        {
            IsUserLock = false;
            // Fire-and-forget: UserUnlock returns before the reset completes, and an exception
            // inside the task is not observed here.
            Task.Run(async () =>
            {
                await lightingControl.ResetLighting();
            });
        }

        /// <summary>
        /// Process for User Lock
        /// </summary>
        public override void UserLock()
        {
            IsUserLock = true;
        }

        /// <summary>
        /// Process Power Event
        /// </summary>
        /// <param name="arg"></param>
        public override void PowerEvent(object arg)
        {
            var PowerEventObj = (PowerEventObject)arg;
            // A resume while the user is locked does nothing, so the handle is not reopened until
            // a later path runs.
            if ((int)PowerEventObj.Payload.Flags == 0x12)//resume
            {
                if (!IsUserLock)
                {
                    Task.Run(async () =>
                    {
                        // The awaits keep the order close, reopen, then reset inside the task;
                        // resetting before the handle is reopened would have no open handle to
                        // use.
                        await lightingControl.CloseHandle();
                        await lightingControl.OpenHandle();

                        // closehandle and reopen should reset lighting after close and open
                        await lightingControl.ResetLighting();
                    });
                }
            }
            else if ((int)PowerEventObj.Payload.Flags == 0x8013)//power setting change
            {
                var notificationinfo = (PowerbroadcastSetting)PowerEventObj.Payload.Object;
                if (notificationinfo.PowerSetting == OmenCommonConsts.GUID_CONSOLE_DISPLAY_STATE)
                {
                    // Off and Dimmed turn every zone but the logo off even when the user is
                    // locked; On resets only when unlocked; any other state matches no case and
                    // does nothing.
                    var _monitorState = (OmenCommonConsts.MONITOR_STATE)notificationinfo.Data;
                    Task.Run(async () =>
                    {
                        switch (_monitorState)
                        {
                            case OmenCommonConsts.MONITOR_STATE.Off:
                            case OmenCommonConsts.MONITOR_STATE.Dimmed:
                                await lightingControl.SetAllZoneOffButLogo();
                                break;
                            case OmenCommonConsts.MONITOR_STATE.On:
                                if (!IsUserLock)
                                {
                                    await lightingControl.ResetLighting();
                                }
                                break;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Releases the pipe server and the lighting controller
        /// </summary>
        public override bool Dispose()
        {
            // The null-conditional calls let Dispose run even if Initial never ran or Dispose was
            // already called for the pipe server.
            pipeserver?.Dispose();
            pipeserver = null;
            lightingControl?.Dispose();
            return true;
        }

        private void ReceiveMsg(object msg)
        { 
            // Wait blocks the pipe callback until the reset finishes, so the message is fully
            // handled before ReceiveMsg returns.
            Task.Run(async () =>
            {
                // The message's FuncType is cast to WakeSleepMode to choose which mode's settings
                // ResetLighting reapplies; the cast of msg itself assumes a PerseusRevMsg.
                var mode = (WakeSleepMode)(((PerseusRevMsg)msg).FuncType);
                await lightingControl.ResetLighting(mode: mode);
            }).Wait();
        }

        /// <summary>
        /// Handle When PowerOptionEvent Occur
        /// </summary>
        /// <param name="obj"></param>
        public override void OnPowerOptionEvent(PowerOptionEventObject obj)
        {
            // The try covers only the base call and starting the task; an exception thrown inside
            // the task is not caught here.
            try
            {
                base.OnPowerOptionEvent(obj);
                Task.Run(async () =>
                {
                    // Comparing with true sends both false and null to the else branch, which
                    // turns zones off but the logo; a started timer resets lighting only when the
                    // user is not locked.
                    if (obj.IsKeyboardMouseTimerStart == true)
                    {
                        if (!IsUserLock)
                        {
                            await lightingControl.ResetLighting();
                        }
                    }
                    else
                    {
                        await lightingControl.SetAllZoneOffButLogo();
                    }
                });
            }
            catch (Exception e)
            {
                this.LogInfo($"ArticunoLightingBg OnPowerOptionEvent {e.Message}", nameof(OnPowerOptionEvent));
            }
        }
    }
}
