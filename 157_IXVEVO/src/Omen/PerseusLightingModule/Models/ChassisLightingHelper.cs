/*
 * Drives chassis lighting from the UI side. Colour and brightness changes go to firmware as
 * 128-byte buffers through the BIOS WMI client, colour loops go as pipe messages to a background
 * service, and each setting is also saved as registry values under the chassis root.
 * InitialColorSettings fills the shared lightingDefaultData from an embedded JSON resource. On
 * first run it writes those defaults to the registry; otherwise it replaces them with the stored
 * values, then publishes the result. Most public methods are async void, so callers cannot await
 * them and back-to-back calls may overlap.
 */
namespace IXVEVO.Omen.PerseusLightingModule.Models
{
    using IXVEVO.Omen.Core.Common.PipeUtility;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using IXVEVO.Omen.PerseusLightingModule.ViewModels;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Media;
    using Core.Common.Events;
    using Newtonsoft.Json;

    /// <summary>
    /// Class ChassisLightingHelper.
    /// </summary>
    public class ChassisLightingHelper
    {
        #region Consts
        /// <summary>
        /// Phase 0 (registry subkey P0) holds the static colour and its brightness; loop phases run
        /// from 1 to totalPhase, giving subkeys P1 to P4.
        /// </summary>
        const int staticPhaseIndex = 0;
        const int totalPhase = 4;

        /// <summary>
        /// Manifest resource name of the JSON that supplies first-run defaults; it is deserialized
        /// into ChassisLightingDefaultData.
        /// </summary>
        const string chassisDefaultDataJSONFilePath = "IXVEVO.Omen.PerseusLightingModule.JSON.ChassisLightingDefaultSetting.json";

        const string errorHeader = "Perseus Lighting Module {0} {1}";

        #endregion

        /// <summary>
        /// The JSON data
        /// </summary>
        static private ChassisLightingDefaultData lightingDefaultData;

        /// <summary>
        /// The hsa client
        /// </summary>
        private static ChassisLightingHSAClient _hsaClient = new ChassisLightingHSAClient();

        /// <summary>
        /// FuncType values for pipe messages: 1 carries loop colour data, 2 asks the service to
        /// stop its loop and carries no parameter.
        /// </summary>
        internal const int TypeSetcolor = 1;
        internal const int TypeStoploop = 2;

        /// <summary>
        /// One pipe client shared by SetColorLoop and StopColorLoop for talking to the background
        /// lighting service.
        /// </summary>
        public static PipeClientV2 pipeclient =
            new PipeClientV2("IXVEVO.Omen.Background.PerseusLighting", null, false);

        const int PipeRetryCount = 3;

        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="colorBrush">The color brush.</param>
        public static async void SetColor(SolidColorBrush[] colorBrush)
        {
            // A null brush array still yields a 128-byte buffer with only byte 0 set.
            byte[] data = GetColorData(colorBrush);
            if (data != null)
            {
                // A running loop in the background service is stopped first so it does not
                // overwrite the static colour sent to the firmware.
                await StopColorLoop();
                // The firmware return code is discarded here; the client only logs when the call
                // throws.
                await _hsaClient.BiosWmiCmd_SetColor(data);
            }
        }

        /// <summary>
        /// Sets the color loop.
        /// </summary>
        /// <param name="colorBrushList">The color brush list.</param>
        /// <param name="duration">The duration.</param>
        public static async void SetColorLoop(List<SolidColorBrush[]> colorBrushList, int duration)
        {
            // Each row of the list is one loop phase, and its brushes become one 128-byte payload
            // laid out the same way as a static colour.
            LoopColorData loopData = new LoopColorData();
            List<byte[]> colorList = new List<byte[]>();

            foreach (SolidColorBrush[] colorbrushrow in colorBrushList)
            {
                colorList.Add(GetColorData(colorbrushrow));
            }

            loopData.duration = duration;
            loopData.colorDataList = colorList;

            PerseusRevMsg pipemsg = new PerseusRevMsg();
            pipemsg.FuncType = TypeSetcolor;
            pipemsg.SendParameter = loopData;
            // The loop is handed to the background service to play; nothing here sends it to
            // firmware directly.
            await pipeclient.SendMsgAsync(pipemsg);
        }

        private static async Task StopColorLoop()
        {
            // Stop request: FuncType 2 with no parameter.
            PerseusRevMsg pipemsg = new PerseusRevMsg();
            pipemsg.FuncType = TypeStoploop;
            pipemsg.SendParameter = null;
            await pipeclient.SendMsgAsync(pipemsg);

        }

        private static byte[] GetColorData(SolidColorBrush[] colorBrush)
        {
            // Buffer layout: byte 0 is fixed at 3, followed by R, G, B bytes for each brush in
            // array order, and unused bytes stay 0. Example: the brush at index 2 fills bytes 7, 8
            // and 9.
            byte[] data = new byte[128];

            data[0] = 3;

            if (colorBrush != null)
            {
                for (int idx = 0; idx < colorBrush.Length; idx++)
                {
                    var startIdx = 1 + (idx * 3); // skip Phase number field
                    data[startIdx] = colorBrush[idx].Color.R;
                    data[startIdx + 1] = colorBrush[idx].Color.G;
                    data[startIdx + 2] = colorBrush[idx].Color.B;
                }
            }


            return data;
        }


        /// <summary>
        /// Sets the brightness.
        /// </summary>
        /// <param name="brightnessValue">The brightness value.</param>
        public static async void SetBrightness(byte brightnessValue)
        {
            // Only the last byte carries the brightness. For example, Dim arrives as 50, giving
            // inputData[127] = 50 with bytes 0 to 126 left at zero.
            byte[] inputData = new byte[128];
            inputData[127] = brightnessValue;

            await _hsaClient.BiosWmiCmd_SetBrightness(inputData);
        }

        /// <summary>
        /// Initials the color settings.
        /// </summary>
        public static async void InitialColorSettings()
        {

            // The defaults are reloaded on every call, overwriting whatever lightingDefaultData
            // held before.
            using (Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(chassisDefaultDataJSONFilePath))
            using (StreamReader sr = new StreamReader(fileStream))
            {
                lightingDefaultData = JsonConvert.DeserializeObject<ChassisLightingDefaultData>(sr.ReadToEnd());
            }

            // Mode is read as a nullable long, so a failed read returns null (the default of
            // long?) and, like an absent value, sends control into the first-run branch.
            var lightingMode = await _hsaClient.ReadRegistryValue<long?>(LightingConsts.KeyChassisRootPath, LightingConsts.KeyModeName);
            if (lightingMode == null)
            {
                //write and init color value based on Json when key value is null
                WriteModeReg(lightingDefaultData.Mode);
                // These write calls are async void: each starts in turn but none is awaited, so
                // the event below can be published before the registry writes finish.
                WriteBrightness(ChassisLightingConsts.ChassisModeSetting.StaticColor, lightingDefaultData.BrightnessStaticColorMode);
                WriteStaticColor(lightingDefaultData.StaticColorInfo);
                WriteBrightness(ChassisLightingConsts.ChassisModeSetting.ColorLoop, lightingDefaultData.BrightnessColorLoopMode);
                WriteColorLoop(lightingDefaultData.ColorLoopColorInfo);
                WriteDuration(lightingDefaultData.Duration);
            }
            else
            {
                //read and init color value based on previous color value
                //assign "Mode" data
                lightingDefaultData.Mode = (int)lightingMode;

                //assign "Static Color" data
                string regPath = Path.Combine(LightingConsts.KeyChassisRootPath, LightingConsts.KeyPhaseName + staticPhaseIndex);
                // Static-mode brightness is stored under P0, while loop brightness (read next)
                // sits at the chassis root, matching WriteBrightness. A failed read yields 0.
                var brightness = await _hsaClient.ReadRegistryValue<long>(regPath, LightingConsts.KeyBrightnessName);
                lightingDefaultData.BrightnessStaticColorMode = (int)brightness;

                // Null if subkey P0 does not exist.
                SolidColorBrush[] colorBrush = await ReadZoneColor(staticPhaseIndex);
                lightingDefaultData.StaticColorInfo = colorBrush;

                //assign "Color loop" data
                brightness = await _hsaClient.ReadRegistryValue<long>(LightingConsts.KeyChassisRootPath, LightingConsts.KeyBrightnessName);
                lightingDefaultData.BrightnessColorLoopMode = (int)brightness;

                var duration = await _hsaClient.ReadRegistryValue<long>(LightingConsts.KeyChassisRootPath, LightingConsts.KeyDurationName);
                lightingDefaultData.Duration = (int)duration;

                lightingDefaultData.ColorLoopColorInfo = new List<SolidColorBrush[]>();

                // Phases without a subkey are skipped, so a loop saved with only P1 and P2 loads
                // as a two-entry list.
                for (int phaseidx = 1; phaseidx <= totalPhase; phaseidx++)
                {
                    colorBrush = await ReadZoneColor(phaseidx);
                    if (colorBrush != null)
                    {
                        lightingDefaultData.ColorLoopColorInfo.Add(colorBrush);
                    }
                }
            }
            // The struct is passed by value, but its colour arrays and list are shared references.
            IXVEVO.Omen.PerseusLightingModule.ViewModels.ChassisLightingEvents<ChassisLightingDefaultData>.Instance.Publish(lightingDefaultData);
        }

        #region Registry

        /// <summary>
        /// Writes the mode reg.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public static async void WriteModeReg(int mode)
        {
            await _hsaClient.WriteRegistryValue(
                LightingConsts.KeyChassisRootPath,
                LightingConsts.KeyModeName,
                mode);
        }

        /// <summary>
        /// Writes the brightness.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="brightness">The brightness.</param>
        public static async void WriteBrightness(ChassisLightingConsts.ChassisModeSetting mode, int brightness)
        {
            // Loop-mode brightness goes to the chassis root; static-mode brightness goes to subkey
            // P0.
            string regPath = LightingConsts.KeyChassisRootPath;
            if (mode == ChassisLightingConsts.ChassisModeSetting.StaticColor)
            {
                regPath = Path.Combine(LightingConsts.KeyChassisRootPath, LightingConsts.KeyPhaseName + staticPhaseIndex);
            }

            await _hsaClient.WriteRegistryValue(
                regPath,
                LightingConsts.KeyBrightnessName,
                brightness);
        }

        /// <summary>
        /// Writes the static color.
        /// </summary>
        /// <param name="colorBrush">The color brush.</param>
        public static void WriteStaticColor(SolidColorBrush[] colorBrush)
        {
            WriteZoneColor(staticPhaseIndex, colorBrush);
        }

        /// <summary>
        /// Writes the color loop.
        /// </summary>
        /// <param name="colorBrushList">The color brush list.</param>
        public static void WriteColorLoop(List<SolidColorBrush[]> colorBrushList)
        {
            // Every call visits all four phase slots: slots covered by the list are written and
            // the rest are deleted, so stale phases do not reload. Example: two rows write P1 and
            // P2 and delete P3 and P4.
            for (int index = 1; index <= totalPhase; index++)
            {
                if (index <= colorBrushList.Count)
                {
                    WriteZoneColor(index, colorBrushList[index - 1]);
                }
                else
                {
                    // DeleteRegistryKey opens paths relative to Registry.CurrentUser, so it takes
                    // the path without the HKEY_CURRENT_USER prefix; deleting a subkey that does
                    // not exist is ignored because throwOnMissingSubKey is false.
                    _hsaClient.DeleteRegistryKey(
                        LightingConsts.KeyChassisRootPathTemp,
                        LightingConsts.KeyPhaseName + index);
                }
            }
        }

        /// <summary>
        /// Writes the duration.
        /// </summary>
        /// <param name="duration">The duration.</param>
        public static async void WriteDuration(int duration)
        {
            await _hsaClient.WriteRegistryValue(
                LightingConsts.KeyChassisRootPath,
                LightingConsts.KeyDurationName,
                duration);
        }

        /// <summary>
        /// Writes the color of the zone.
        /// </summary>
        /// <param name="phaseIdx">The phase index.</param>
        /// <param name="colorBrush">The color brush.</param>
        private static async void WriteZoneColor(int phaseIdx, SolidColorBrush[] colorBrush)
        {
            // One subkey per phase (P0 to P4), with one value per zone named Z0, Z1 and so on by
            // array index.
            string regPath = Path.Combine(LightingConsts.KeyChassisRootPath, LightingConsts.KeyPhaseName + phaseIdx);

            for (int idx = 0; idx < colorBrush.Count(); idx++)
            {
                SolidColorBrush element = colorBrush[idx];
                // Packs the colour as six hex digits RRGGBB and drops alpha. Example: R 0x0A, G
                // 0xFF, B 0x00 gives "0AFF00", which parses to 720640 and is stored as a QWord,
                // the client's default value kind.
                string colorHex = string.Concat(
                    string.Concat(
                        string.Empty + element.Color.R.ToString("X").PadLeft(2, '0'),
                        element.Color.G.ToString("X").PadLeft(2, '0')),
                        element.Color.B.ToString("X").PadLeft(2, '0'));
                int registryValue = int.Parse(colorHex, NumberStyles.HexNumber);

                await _hsaClient.WriteRegistryValue(
                    regPath,
                    LightingConsts.KeyZoneName + idx,
                    registryValue);
            }
        }

        /// <summary>
        /// Reads the zone color.
        /// </summary>
        /// <param name="phaseIndex">Index of the phase.</param>
        /// <returns>SolidColorBrush[].</returns>
        private static async Task<SolidColorBrush[]> ReadZoneColor(int phaseIndex)
        {
            string regPath = Path.Combine(LightingConsts.KeyChassisRootPath, LightingConsts.KeyPhaseName + phaseIndex);

            // A missing phase returns null, which callers treat as no phase.
            if (await _hsaClient.IsKeyPathExist(regPath) == false)
            {
                return null;
            }

            // Always reads five zones, Z0 to Z4, however many were written; a zone whose read
            // fails comes back as 0, which is black.
            SolidColorBrush[] colorBrush = new SolidColorBrush[5];


            for (int zoneIdx = 0; zoneIdx < 5; zoneIdx++)
            {
                var colorREGValue = await _hsaClient.ReadRegistryValue<long>(regPath, LightingConsts.KeyZoneName + zoneIdx);

                // Reverses the packing in WriteZoneColor: 720640 formats as "AFF00" and is padded
                // to "0AFF00", and the six-digit form "#0AFF00" parses as a fully opaque colour.
                Color rc = (Color)ColorConverter.ConvertFromString("#" + colorREGValue.ToString("X").PadLeft(6, '0'));

                colorBrush[zoneIdx] = new SolidColorBrush(rc);
            }

            return colorBrush;
        }
        #endregion

    }
}
