/*
 * Reads and writes keyboard zone colors and brightness through BIOS WMI calls on a shared
 * OmenHsaClient, and keeps the default mode and per-zone colors in profile storage.
 * UpdateFourZoneColors ties these together. It picks the stored mode or the device default, writes
 * colors into the buffer returned by the get-color call, and then sets brightness. Bit 7 of the
 * brightness byte carries the on/off state, and SetFnF4StatusAsync sets or clears it around the
 * fixed level 0x64. All members are static, so the client, the converter and the lazily created
 * storage are shared by every caller.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Logger;

namespace IXVEVO.Omen.Background.FourZone
{
    public class FourZoneHelper
    {
        private static OmenHsaClient _hsaClient = new OmenHsaClient();
        private static IStorage _storage = null;
        private static BrushConverter _brushConverter = new BrushConverter();

        /// <summary>
        /// Bit 7 of the brightness byte is the on/off flag; Entry tests it at startup.
        /// </summary>
        public const byte Bit7 = 0x80;
        private const byte BrightnessLevelOn = 0x64;
        /// <summary>
        /// Creates the profile storage for the four-zone root key on first use.
        /// ReadStorageZoneColor reads the backing field directly, so it depends on this having run
        /// first.
        /// </summary>
        private static IStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = ProfileFactory.CreateProfileStorage(Background.FourZone.FourZoneConsts.KeyFourZoneRoot);
                }

                return _storage;
            }
        }

        /// <summary>
        /// Reads Z0, Z1 and so on from the registry as RGB integers, and returns null if any zone
        /// is missing. Example: 0xFF00 formats as FF00, pads to 00FF00 and converts to a green
        /// brush.
        /// </summary>
        private static async Task<SolidColorBrush[]> ReadRegistryZoneColor()
        {
            SolidColorBrush[] colorBrush = new SolidColorBrush[FourZoneConsts.ZONE_NUM];

            for (int idx = 0; idx < FourZoneConsts.ZONE_NUM; idx++)
            {
                long? color = await _hsaClient.ReadRegistryValue<long?>(Background.FourZone.FourZoneConsts.KeyFourZoneRootPath, Background.FourZone.FourZoneConsts.KeyZoneName + idx);

                if (color.HasValue)
                {
                    colorBrush[idx] = (SolidColorBrush)_brushConverter.ConvertFromString("#" + color.Value.ToString("X").PadLeft(6, '0'));
                }
                else
                {
                    colorBrush = null;
                    break;
                }
            }

            return colorBrush;
        }
        /// <summary>
        /// Same all-or-nothing read as ReadRegistryZoneColor, but from profile storage with int
        /// values; any missing zone yields null, so the caller falls back to the defaults.
        /// </summary>
        private static SolidColorBrush[] ReadStorageZoneColor()
        {
            SolidColorBrush[] colorBrush = new SolidColorBrush[FourZoneConsts.ZONE_NUM];

            for (int idx = 0; idx < FourZoneConsts.ZONE_NUM; idx++)
            {
                object color = _storage.GetValue(Background.FourZone.FourZoneConsts.KeyZoneName + idx);

                if (color != null)
                {
                    colorBrush[idx] = (SolidColorBrush)_brushConverter.ConvertFromString("#" + ((int)color).ToString("X").PadLeft(6, '0'));
                }
                else
                {
                    colorBrush = null;
                    break;
                }
            }

            return colorBrush;
        }

        /// <summary>
        /// If the WMI read returns null, the result is an array of null brushes rather than null.
        /// </summary>
        public static async Task<SolidColorBrush[]> GetColorAsync()
        {
            byte[] args = null;
            SolidColorBrush[] colorBrush = new SolidColorBrush[FourZoneConsts.ZONE_NUM];

            args = (byte[])await _hsaClient.BiosWmiCmd_GetColor();

            if (args != null)
            {
                for (int idx = 0; idx < FourZoneConsts.ZONE_NUM; idx++)
                {
                    // Zone idx starts at 25 + idx*3 with red first; COLOR_R is 0, so red is read
                    // at baseIdx itself.
                    int baseIdx = FourZoneConsts.COLOR_OFFSET + idx * FourZoneConsts.COLOR_NUM;
                    Color color = Color.FromRgb(args[baseIdx], args[baseIdx + FourZoneConsts.COLOR_G],
                                                    args[baseIdx + FourZoneConsts.COLOR_B]);
                    colorBrush[idx] = new SolidColorBrush(color);
                }
            }

            return colorBrush;
        }

        public static async Task<int> SetColorAsync(List<ColorBytes> colorBrush)
        {
            byte[] args = new byte[128];
            int result = -1;

            // The current buffer is read first, so only the zone bytes change and every other byte
            // is written back as it was read. If the read fails, nothing is written and -1 is
            // returned.
            args = (byte[])await _hsaClient.BiosWmiCmd_GetColor();
            if (args != null)
            {
                try
                {
                    for (int idx = 0; idx < FourZoneConsts.ZONE_NUM; idx++)
                    {
                        int baseIdx = FourZoneConsts.COLOR_OFFSET + idx * FourZoneConsts.COLOR_NUM;
                        byte ColorR = 0;
                        byte ColorG = 0;
                        byte ColorB = 0;
                        // A null list or a null entry writes black for that zone. A list shorter
                        // than ZONE_NUM throws; the exception is logged, and the buffer is still
                        // sent with the zones set so far.
                        if (colorBrush != null && colorBrush[idx] != null)
                        {
                            ColorR = colorBrush[idx].R;
                            ColorG = colorBrush[idx].G;
                            ColorB = colorBrush[idx].B;
                        }
                        args[baseIdx] = ColorR;
                        args[baseIdx + FourZoneConsts.COLOR_G] = ColorG;
                        args[baseIdx + FourZoneConsts.COLOR_B] = ColorB;
                    }
                }
                catch (Exception e)
                {
                    OMENEventSource.Log.Info("[FourZone] SetColorAsync exception " + e.Message.ToString());
                }
                result = (int)await _hsaClient.BiosWmiCmd_SetColor(args);
            }

            return result;
        }

        public static async Task<byte> GetBrightnessAsync()
        {
            byte[] args = null;
            byte brightness = 0;

            args = (byte[])await _hsaClient.BiosWmiCmd_GetBrightness();

            if (args != null)
            {
                brightness = args[FourZoneConsts.BRIGHTNESS_OFFSET];
            }

            return brightness;
        }

        /// <summary>
        /// Sends a 4-byte buffer with the level in byte 0 and zeros after it.
        /// </summary>
        public static async Task<int> SetBrightnessAsync(byte level)
        {
            byte[] args = new byte[4];

            args[0] = level;

            return (int)await _hsaClient.BiosWmiCmd_SetBrightness(args);
        }

        public static async Task SetFnF4StatusAsync(bool enable)
        {
            // 0xE4 is 0x64 with bit 7 set, so true sets the on/off flag and false writes 0x64 with
            // the flag clear.
            await SetBrightnessAsync(enable ? (byte)0xE4 : BrightnessLevelOn);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its completion; Entry starts
        /// it on thread-pool tasks.
        /// </summary>
        public static async void UpdateFourZoneColors()
        {
            var colorBytes = new List<ColorBytes>();

            FourZoneDefaultData defaultData = Core.Model.Device.Models.FourZoneHelper.Get4ZoneDefaultData();

            // default dateByte must not be null, but we'll check it for test/untester
            if (defaultData.StaticModeColorInfo == null)
            {
                OMENEventSource.Log.Error($"{nameof(UpdateFourZoneColors)}(), {nameof(defaultData)}.{nameof(defaultData.StaticModeColorInfo)} is null");
                return;
            }

            var defaultBrushColor = new List<SolidColorBrush>(defaultData.StaticModeColorInfo);

            // Reading Storage here also creates _storage, which ReadStorageZoneColor needs later.
            // A missing value falls back to the device default mode.
            int? mode = (int?)Storage.GetValue(Background.FourZone.FourZoneConsts.KeyDefaultModeName);

            if (mode == null)
            {
                mode = (int)defaultData.Mode;
                OMENEventSource.Log.Info($"{nameof(UpdateFourZoneColors)} mode is null, so set to default mode = {mode}");
            }

            // Static mode sends the stored colors, or the defaults when any zone is missing, and
            // then sets brightness with bit 7. Off mode only clears bit 7. Any other mode value
            // does nothing.
            switch (mode)
            {
                case Background.FourZone.FourZoneConsts.StaticMode:
                    var registryColor = ReadStorageZoneColor();

                    if (registryColor != null)
                    {
                        var registryBrushColor = new List<SolidColorBrush>(registryColor);
                        registryBrushColor.ForEach(x => colorBytes.Add(new ColorBytes(x)));
                    }
                    else
                    {
                        defaultBrushColor.ForEach(x => colorBytes.Add(new ColorBytes(x)));
                    }

                    await SetColorAsync(colorBytes);
                    await SetFnF4StatusAsync(true);
                    break;
                case Background.FourZone.FourZoneConsts.OffMode:
                    await SetFnF4StatusAsync(false);
                    break;
            }
        }

        /// <summary>
        /// Only records the mode; the change takes effect the next time UpdateFourZoneColors runs.
        /// </summary>
        public static void SetDefaultMode(int mode)
        {
            Storage.SetValue(Background.FourZone.FourZoneConsts.KeyDefaultModeName, mode);
        }
    }
}
