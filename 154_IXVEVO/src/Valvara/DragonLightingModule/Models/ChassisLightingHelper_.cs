/*
 * Drives the chassis lighting in two ways: immediate color and brightness changes go to BIOS WMI
 * commands through a shared lighting client, while color-loop playback is requested from a
 * background process over a named pipe. Colors become 128-byte buffers, with byte 0 fixed at 3 and
 * then one RGB triple per brush. Persistent settings live in the Chassis registry key: phase P0
 * holds the static color, P1 to P4 hold the loop phases, and each phase has DWORD values Z0 to Z7,
 * one per zone. InitialColorSettings starts from embedded JSON defaults, then either seeds the
 * registry or overlays the stored values, and publishes the result as an event.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using PipeUtility = IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.UI.Common.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Pub/sub event type that InitialColorSettings uses to publish the resolved
    /// ChassisLightingDefaultData to subscribers.
    /// </summary>
    internal sealed class ChassisLightingEvents<TPayload> : OmenPubSubEventBase<ChassisLightingEvents<TPayload>, TPayload> { }

    public class ChassisLightingHelper
    {
        /// <summary>
        /// Shared by every method here for BIOS commands and all registry reads, writes and
        /// deletes.
        /// </summary>
        private static LightingHSAClient _hsaClient = new LightingHSAClient();
        private static ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// Pipe to the background DragonChassisLighting process, which receives the loop start and
        /// stop messages.
        /// </summary>
        public static PipeUtility.PipeClientV2 pipeclient = new PipeUtility.PipeClientV2("IXVEVO.Omen.Background.DragonChassisLighting", null, false);

        /// <summary>
        /// FuncType codes put into PerseusRevMsg: 1 starts a color loop, 2 stops it.
        /// </summary>
        private const int TypeSetcolor = 1;
        private const int TypeStoploop = 2;
        private const int PipeRetryCount = 3;

        /// <summary>
        /// Sets a static color with no loop running.
        /// </summary>
        public static async void SetColor(SolidColorBrush[] colorBrush)
        {
            var sendByte = GetColorData(colorBrush);
            if (sendByte != null)
            {
                // The stop-loop message is awaited before the BIOS call, so the request to halt
                // any loop goes out before the new color is applied.
                await SendStopLoopAsync();
                await _hsaClient.BiosWmiCmd_SetColor(sendByte);
            }
        }

        /// <summary>
        /// Packs each phase into its own 128-byte buffer and sends all phases, with the duration,
        /// in one pipe message of FuncType 1.
        /// </summary>
        public static async void SetColorLoop(List<SolidColorBrush[]> colorBrushList, int duration)
        {
            PerseusRevMsg msg;
            PipeUtility.LoopColorData sendData;
            sendData = new PipeUtility.LoopColorData();

            List<byte[]> colorList = new List<byte[]>();
            foreach (var colorBrush in colorBrushList)
            {
                colorList.Add(GetColorData(colorBrush));
            }
            sendData.duration = duration;
            sendData.colorDataList = colorList;

            msg = new PipeUtility.PerseusRevMsg();
            msg.FuncType = TypeSetcolor;
            msg.SendParameter = sendData;
            var ret = await pipeclient.SendMsgAsync(msg);
        }

        private static async void StopColorLoop()
        {
            await SendStopLoopAsync();
        }

        private static async Task SendStopLoopAsync()
        {
            PerseusRevMsg msg;
            msg = new PipeUtility.PerseusRevMsg();
            msg.FuncType = TypeStoploop;
            msg.SendParameter = null;
            var ret = await pipeclient.SendMsgAsync(msg);
        }

        /// <summary>
        /// Builds the 128-byte color buffer: brush i fills bytes 1+3i to 3+3i, so brush 0 uses
        /// bytes 1 to 3 and brush 1 uses bytes 4 to 6. At most 42 brushes fit; a 43rd would start
        /// at index 127 and run past the end. A null array gives a buffer whose only nonzero byte
        /// is byte 0.
        /// </summary>
        private static byte[] GetColorData(SolidColorBrush[] colorBrush)
        {      
            byte[] returnValue = new byte[128];
            returnValue[0] = 3;

            if (colorBrush != null)
            {
                for (int i = 0; i < colorBrush.Length; i++)
                {
                    int j = (1 + (i * 3));
                    returnValue[j] = colorBrush[i].Color.R;
                    returnValue[j + 1] = colorBrush[i].Color.G;
                    returnValue[j + 2] = colorBrush[i].Color.B;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Brightness goes in byte 0 of an otherwise zero 128-byte buffer.
        /// </summary>
        public static async void SetBrightness(byte brightnessValue)
        {
            byte[] sendByte = new byte[128];
            sendByte[0] = brightnessValue;

            await _hsaClient.BiosWmiCmd_SetBrightness(sendByte);
        }

        #region Configure ChassisSetting

        /// <summary>
        /// Phase 0 is the static color; phases 1 to totalPhase (1 to 4) are the color-loop steps.
        /// </summary>
        private const int staticPhaseIndex = 0;
        private const int totalPhase = 4;
        /// <summary>
        /// Manifest resource name of the embedded default settings JSON.
        /// </summary>
        private const string chassisDefaultDataJSONFilePath = "IXVEVO.Omen.DragonLightingModule.JSON.ChassisLightingDefaultSetting.json";
        /// <summary>
        /// Filled by InitialColorSettings and then overwritten with registry values when they
        /// exist.
        /// </summary>
        private static ChassisLightingDefaultData lightingDefaultData;
        
        public static async void InitialColorSettings()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(chassisDefaultDataJSONFilePath))
            {
                lightingDefaultData = JsonConvert.DeserializeObject<ChassisLightingDefaultData>(new StreamReader(stream).ReadToEnd());
            }

            var foundModeReg = await _hsaClient.ReadRegistryValue<long?>(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "Mode");

            // A missing Mode value counts as first run, and every default is written to the
            // registry.
            if (!foundModeReg.HasValue)
            {
                // These writers are async void and are not awaited, so the event at the end can be
                // published before the registry writes finish.
                WriteModeReg(lightingDefaultData.Mode);

                WriteBrightness(ChassisLightingConsts.ChassisModeSetting.StaticColor, lightingDefaultData.BrightnessStaticColorMode);
                WriteStaticColor(lightingDefaultData.StaticColorInfo);

                WriteBrightness(ChassisLightingConsts.ChassisModeSetting.ColorLoop, lightingDefaultData.BrightnessColorLoopMode);
                WriteColorLoop(lightingDefaultData.ColorLoopColorInfo);
                WriteDuration(lightingDefaultData.Duration);
            }
            else
            {
                lightingDefaultData.Mode = (int)foundModeReg;
              
                // Path.Combine adds a backslash, giving the Chassis key followed by \P0.
                string staticModePath = Path.Combine(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "P" + staticPhaseIndex.ToString());
                var foundBrightness = await _hsaClient.ReadRegistryValue<long>(staticModePath, "Brightness");
                lightingDefaultData.BrightnessStaticColorMode = (int)foundBrightness;
                var foundStaticColor = await ReadZoneColor(staticPhaseIndex); //Phase0 is static color
                lightingDefaultData.StaticColorInfo = foundStaticColor;

                // Color-loop brightness is read from the root Chassis key and not from a phase
                // subkey, matching where WriteBrightness stores it.
                foundBrightness = await _hsaClient.ReadRegistryValue<long>(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "Brightness");
                lightingDefaultData.BrightnessColorLoopMode = (int)foundBrightness;

                var foundDuration = await _hsaClient.ReadRegistryValue<long>(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "Duration");
                lightingDefaultData.Duration = (int)foundDuration;

                lightingDefaultData.ColorLoopColorInfo = new List<SolidColorBrush[]>();
                for (int phase = 1; phase <= totalPhase; phase++) //Phase1-4 is colorloop
                {
                    var colorInfo = await ReadZoneColor(phase);
                    // ReadZoneColor returns null for a missing phase key, so only the phases that
                    // are present are added. With P1 and P2 stored, the list has two entries.
                    if (colorInfo != null)
                    {
                        lightingDefaultData.ColorLoopColorInfo.Add(colorInfo);
                    }
                }
            }
            ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Publish(lightingDefaultData);
        }

        public static async void WriteModeReg(int mode)
        {
            await _hsaClient.WriteRegistryValue(
                @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis",
                "Mode",
                mode, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);
        }

        /// <summary>
        /// StaticColor brightness goes under the P0 subkey; any other mode writes to the root
        /// Chassis key.
        /// </summary>
        public static async void WriteBrightness(ChassisLightingConsts.ChassisModeSetting mode, int brightness)
        {
            string modeSettingPath = @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis";
            if (mode == ChassisLightingConsts.ChassisModeSetting.StaticColor) 
            {
                modeSettingPath = Path.Combine(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "P" + staticPhaseIndex.ToString());
            }

            await _hsaClient.WriteRegistryValue(
                modeSettingPath,
                "Brightness",
                brightness, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);
        }
        
        public static void WriteStaticColor(SolidColorBrush[] colorBrush)
        {
            WriteZoneColor(staticPhaseIndex, colorBrush); 
        }

        /// <summary>
        /// Writes one phase per list entry and deletes the leftover phase keys. With 2 entries it
        /// writes P1 and P2 and deletes P3 and P4, so a later read finds only two phases.
        /// </summary>
        public static void WriteColorLoop(List<SolidColorBrush[]> colorBrushList)
        {
            for (int phaseIdx = 1; phaseIdx <= totalPhase; phaseIdx++) //Phase1-4 is colorloop
            {
                if (phaseIdx <= colorBrushList.Count)
                {
                    WriteZoneColor(phaseIdx, colorBrushList[phaseIdx - 1]);
                }
                else
                {
                    _hsaClient.DeleteRegistryKey("SOFTWARE\\IXVEVO\\VALVARA Ally\\DragonLighting\\Chassis", "P" + phaseIdx.ToString());
                }
            }
        }

        public static async void WriteDuration(int duration)
        {
            await _hsaClient.WriteRegistryValue(
                @"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis",
                "Duration",
                duration, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);
        }

        /// <summary>
        /// Each zone becomes value Z&lt;idx&gt;, stored as a DWORD of 0xRRGGBB.
        /// </summary>
        private static async void WriteZoneColor(int phaseIndex, SolidColorBrush[] colorBrush)
        {
            string regPath = Path.Combine(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "P" + phaseIndex.ToString());
            for (int idx = 0; idx < colorBrush.Count(); idx++)
            {
                var solidColor = colorBrush[idx];
                string colorString = string.Empty;
                colorString += solidColor.Color.R.ToString("X").PadLeft(2, '0');
                colorString += solidColor.Color.G.ToString("X").PadLeft(2, '0');
                colorString += solidColor.Color.B.ToString("X").PadLeft(2, '0');
                // For example, R=255, G=128, B=0 gives "FF8000", which parses to 16744448.
                int intValue = int.Parse(colorString, System.Globalization.NumberStyles.HexNumber); //Need to translate to DWORD value
                await _hsaClient.WriteRegistryValue(
                    regPath,
                    "Z" + idx.ToString(),
                    intValue, Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums.RegistryValueDataTypes.Dword);
            }
        }

        /// <summary>
        /// Returns null when the phase key is absent; otherwise it always reads exactly 8 zones, Z0
        /// to Z7.
        /// </summary>
        private static async Task<SolidColorBrush[]> ReadZoneColor(int phaseIndex)
        {
            string regPath = Path.Combine(@"HKEY_CURRENT_USER\SOFTWARE\IXVEVO\VALVARA Ally\DragonLighting\Chassis", "P" + phaseIndex.ToString());

            if (!await _hsaClient.IsKeyPathExist(regPath))
            {
                return null;
            }

            SolidColorBrush[] colorBrush = new SolidColorBrush[8];

            for (int zoneIndex = 0; zoneIndex < 8; zoneIndex++)
            {
                var foundValue = await _hsaClient.ReadRegistryValue<long>(regPath, "Z" + zoneIndex.ToString());
                // The padding restores leading zeros: a stored 255 becomes "FF", then "0000FF",
                // then "#0000FF", which is pure blue.
                var color = (Color)ColorConverter.ConvertFromString(@"#" + foundValue.ToString("X").PadLeft(6, '0'));
                colorBrush[zoneIndex] = new SolidColorBrush(color);
            }
            return colorBrush;
        }
        #endregion
    }

    /// <summary>
    /// Pairs a zone button menu item with its lighting menu item; it has no behavior of its own.
    /// </summary>
    public class ChassisLightingInfoValue
    {
        public LightingMenuItem ZoneButtonMenuItem { get; set; }
        public LightingZoneMenuItem ZoneLightingMenuItem { get; set; }
    }
}
