/*
 * Moves keyboard zone colors, brightness and the Fn+F4 flag between the UI's brushes, the BIOS
 * through the HSA client, and persisted settings. Colors travel as a color buffer in which each
 * zone owns three RGB bytes, and they are persisted as one RRGGBB integer per zone key. Profile
 * storage is shared static state created only by InitialColorSettings. That method must run before
 * the storage readers and writers, which otherwise dereference a null store. On first run it seeds
 * the Fn+F4 flag, the mode and the default colors, and on later runs it loads them back.
 */
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.WMI;
using Ixvevo.Bridge.Client.SDKs.WindowsRegistrySDK.Enums;
using IXVEVO.Omen.Features.Services.Profiles.Common.ProfileService;
using FourZoneDefaultData = IXVEVO.Omen.Core.Model.DataStructure.Structs.FourZoneDefaultData;
using IXVEVO.Omen.Core.Common.Storage;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Features.Services.Profiles.Common.Storage;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneHelper
    {
        /// <summary>
        /// The brightness byte carries the Fn+F4 flag in its top bit beside a level of 100:
        /// enabling writes 128 | 100 = 228, disabling writes 100.
        /// </summary>
        private const byte Bit7 = 128;
        private const byte BrightnessLevelOn = 100;

        private static OmenHsaClient _omenHsaClient = new OmenHsaClient();
        /// <summary>
        /// Stays null until InitialColorSettings creates it; WriteStorageZoneColor skips writes
        /// while it is null, but the other storage methods throw.
        /// </summary>
        private static IStorage _storage = null;
        private static FourZoneHsaClient _hsaClient = new FourZoneHsaClient();
        private static BrushConverter _brushConverter = new BrushConverter();

        /// <summary>
        /// Each non-null brush becomes six hex digits RRGGBB parsed into an int with alpha dropped;
        /// for example R=FF, G=80, B=00 gives FF8000 = 16744448, stored under Z0 for index 0. A
        /// null brush writes nothing, so that zone keeps its previous value.
        /// </summary>
        private static void WriteStorageZoneColor(SolidColorBrush[] colorBrush)
        {
            for (var zoneControlIndex = 0; zoneControlIndex < colorBrush.Length; zoneControlIndex++)
            {
                var brush = colorBrush[zoneControlIndex];
                var registryValue = string.Empty;
                if (brush != null)
                {
                    // ToString("X") yields one digit for values below 16, so padding to two keeps
                    // the fixed RRGGBB layout, for example 0x0A becomes 0A.
                    registryValue += brush.Color.R.ToString("X").PadLeft(2, '0');
                    registryValue += brush.Color.G.ToString("X").PadLeft(2, '0');
                    registryValue += brush.Color.B.ToString("X").PadLeft(2, '0');
                    var value = int.Parse(registryValue, System.Globalization.NumberStyles.HexNumber);
                    _storage?.SetValue($"{FourZoneConsts.KeyZoneName}{zoneControlIndex}", value);
                }
            }
        }

        // Registry format:
        // SOFTWARE\IXVEVO\OMEN Ally\FourZoneLighting
        private static async void WriteRegistryZoneColor(SolidColorBrush[] colorBrush)
        {
            // As an async void method it returns to its caller at the first await, the zone writes
            // continue in order afterwards, and callers cannot await them or observe their
            // exceptions.
            var regPath = FourZoneConsts.KeyFourZoneRootPath;
            for (var zoneControlIndex = 0; zoneControlIndex < colorBrush.Length; zoneControlIndex++)
            {
                var brush = colorBrush[zoneControlIndex];
                var registryValue = string.Empty;
                if (brush != null)
                {
                    // We do not use the AlphaChannel to store Lampside User's setting data
                    registryValue += brush.Color.R.ToString("X").PadLeft(2, '0');
                    registryValue += brush.Color.G.ToString("X").PadLeft(2, '0');
                    registryValue += brush.Color.B.ToString("X").PadLeft(2, '0');
                    var value = int.Parse(registryValue, System.Globalization.NumberStyles.HexNumber);
                    await _omenHsaClient.WriteRegistryValue(regPath, $"{FourZoneConsts.KeyZoneName}{zoneControlIndex}", value, RegistryValueDataTypes.Dword);
                }
            }
        }

        /// <summary>
        /// Reads Z0 up to Z(ZONE_NUM-1) as hex colors; a single missing zone makes the whole result
        /// null so callers fall back to defaults instead of mixing stored and empty zones.
        /// </summary>
        private static async Task<SolidColorBrush[]> ReadRegistryZoneColor()
        {
            var zoneNum = FourZoneConsts.ZONE_NUM;
            var colorBrush = new SolidColorBrush[zoneNum];
            for (var zoneControlIndex = 0; zoneControlIndex < zoneNum; zoneControlIndex++)
            {
                var registryValue = await _omenHsaClient.ReadRegistryValue<long?>(FourZoneConsts.KeyFourZoneRootPath, $"{FourZoneConsts.KeyZoneName}{zoneControlIndex}");
                if (registryValue != null)
                {
                    // Padding to six digits restores leading zeros lost in the integer, for
                    // example 255 becomes 0000FF, which is pure blue.
                    colorBrush[zoneControlIndex] = _brushConverter.ConvertFromString("#" + registryValue.Value.ToString("X").PadLeft(6, '0')) as SolidColorBrush;
                }
                else
                {
                    // If one zone not found, all zones are returned to the default color
                    colorBrush = null;
                    break;
                }
            }

            return colorBrush;
        }

        /// <summary>
        /// Storage counterpart of ReadRegistryZoneColor with the same all-or-null rule; it needs
        /// _storage set, and each stored value must come back as a boxed int or null for the cast
        /// to succeed.
        /// </summary>
        private static SolidColorBrush[] ReadStoreZoneColor()
        {
            var zoneNum = FourZoneConsts.ZONE_NUM;
            var colorBrush = new SolidColorBrush[zoneNum];
            for (var zoneControlIndex = 0; zoneControlIndex < zoneNum; zoneControlIndex++)
            {
                var value = (int?)_storage.GetValue($"{FourZoneConsts.KeyZoneName}{zoneControlIndex}");
                if (value != null)
                {
                    colorBrush[zoneControlIndex] = _brushConverter.ConvertFromString("#" + value.Value.ToString("X").PadLeft(6, '0')) as SolidColorBrush;
                }
                else
                {
                    // If one zone not found, all zones are returned to the default color
                    colorBrush = null;
                    break;
                }
            }

            return colorBrush;
        }

        public static async Task<SolidColorBrush[]> GetColorAsync()
        {
            byte[] colors = null;
            var zoneNum = FourZoneConsts.ZONE_NUM;
            var colorBrush = new SolidColorBrush[zoneNum];

            // When the BIOS read returns null, the method still returns a ZONE_NUM-long array,
            // with every entry null.
            colors = await _omenHsaClient.BiosWmiCmd_GetColor();
            if (colors != null)
            {
                for (var zoneControlIndex = 0; zoneControlIndex < zoneNum; zoneControlIndex++)
                {
                    var colorIndex = FourZoneConsts.COLOR_OFFSET + zoneControlIndex * FourZoneConsts.COLOR_NUM;
                    var color = System.Windows.Media.Color.FromRgb(colors[colorIndex], colors[colorIndex + 1], colors[colorIndex + 2]);
                    colorBrush[zoneControlIndex] = new SolidColorBrush(color);
                }
            }

            return colorBrush;
        }

        public static async Task<int> SetColorAsync(SolidColorBrush[] colorBrush)
        {
            int ret = FourZoneConsts.RETURN_FAILED;
            var colors = new byte[FourZoneConsts.WMI_DATA_SIZE_MODE_COLOR];

            // Read-modify-write: the current buffer is fetched first so bytes outside the zone
            // color slots are sent back unchanged, and nothing is written when the read fails.
            colors = await _omenHsaClient.BiosWmiCmd_GetColor();
            if (colors != null)
            {
                for (var zoneControlIndex = 0; zoneControlIndex < FourZoneConsts.ZONE_NUM; zoneControlIndex++)
                {
                    var colorIndex = FourZoneConsts.COLOR_OFFSET + zoneControlIndex * FourZoneConsts.COLOR_NUM;
                    byte colorR, colorG, colorB;
                    // A null array or a null zone entry writes black (0, 0, 0) for that zone; a
                    // non-null array needs at least ZONE_NUM entries.
                    if ((colorBrush != null) && colorBrush[zoneControlIndex] != null)
                    {
                        colorR = colorBrush[zoneControlIndex].Color.R;
                        colorG = colorBrush[zoneControlIndex].Color.G;
                        colorB = colorBrush[zoneControlIndex].Color.B;
                    }
                    else

                    {
                        colorR = 0;
                        colorG = 0;
                        colorB = 0;
                    }

                    colors[colorIndex] = colorR;
                    colors[colorIndex + 1] = colorG;
                    colors[colorIndex + 2] = colorB;
                }

                ret = await _omenHsaClient.BiosWmiCmd_SetColor(colors);
            }
            return ret;
        }

        public static async Task<bool> GetFnF4StatusAsync()
        {
            byte ret = await GetBrightnessAsync();
            // True only when bit 7 is set: 228 gives true, 100 gives false, and a failed read (0)
            // gives false.
            bool status = System.Convert.ToBoolean(ret & Bit7);
            return status;
        }

        public static async Task SetFnF4StatusAsync(bool enable)
        {
            // The result code of the brightness write is discarded, so callers cannot tell whether
            // the flag was applied.
            await SetBrightnessAsync((byte)(enable ? Bit7 | BrightnessLevelOn : BrightnessLevelOn));
        }

        public static async Task<byte> GetBrightnessAsync()
        {
            var brights = new byte[FourZoneConsts.WMI_DATA_SIZE_MODE_BRIGHTNESS];
            byte ret = 0;
            brights = await _omenHsaClient.BiosWmiCmd_GetBrightness();
            // A null or empty reply yields 0, which GetFnF4StatusAsync reads as off.
            if ((brights != null) && (brights.Length > 0))
            {
                ret = brights[0];
            }
            return ret;
        }

        public static async Task<int> SetBrightnessAsync(byte level)
        {
            // Only the first of the four bytes carries the level; the remaining bytes are sent as
            // zero.
            var brights = new byte[FourZoneConsts.WMI_DATA_SIZE_MODE_BRIGHTNESS];
            brights[0] = level;
            return await _omenHsaClient.BiosWmiCmd_SetBrightness(brights);
        }

        /// <summary>
        /// Get the sku from the OMEN SMB IOS
        /// </summary>
        /// <returns>Enum SKU</returns>
        public static FourZoneKeyboardConsts.SKU_CONFIG GetLocalizationCode()
        {
            string sku = null;
            bool isJpSku = false;

            // For Lampshade SKU = " #ABA"
            // For JP SKU = "#ABJ"
            sku = OmenSMBiosHelper.SystemSKU;
            // A null or empty SKU skips the check and ends as US; otherwise, for example, a SKU
            // ending in #ABJ gives JP.
            if (!string.IsNullOrEmpty(sku))
            {
                // check "3rd char" is J or not
                isJpSku = sku.Contains(FourZoneConsts.SMBIOS_JP_SKU_CONFIG);
            }

            if (!isJpSku)
            {
                return FourZoneKeyboardConsts.SKU_CONFIG.US;
            }
            else

            {
                return FourZoneKeyboardConsts.SKU_CONFIG.JP;
            }
        }

        public static async Task<FourZoneDefaultData> InitialColorSettings()
        {
            var defaultData = IXVEVO.Omen.Core.Model.Device.Models.FourZoneHelper.Get4ZoneDefaultData();

            // This is the only place _storage is assigned, so this method must run before the
            // other storage helpers.
            _storage ??= ProfileFactory.CreateProfileStorage(FourZoneConsts.KeyFourZoneRoot, null);

            // An absent DefaultMode value marks first use and triggers seeding of the Fn+F4 flag,
            // both mode keys and the default static colors.
            var defaultMode = (int?)_storage.GetValue(FourZoneConsts.KeyDefaultModeName);

            // Registry is empty when the gamehub first install
            if (defaultMode == null)
            {
                // Seeding order: the Fn+F4 flag goes to the BIOS first, then the mode values and
                // colors go to storage.
                await SetFnF4StatusAsync(true);  // default Fn+F4 Status is ON

                WriteModeToStorage(defaultData.Mode);
                WriteDefaultModeToStorage(defaultData.Mode);

                WriteStaticColor(defaultData.StaticModeColorInfo);
            }
            else

            {
                // The status read here is not used by this method.
                await GetFnF4StatusAsync();   // Get Current Fn+F4 Status for UI

                defaultData.Mode = (int)defaultMode;
                // This may be null when any zone key is missing, replacing the defaults; callers
                // must handle a null color array.
                defaultData.StaticModeColorInfo = ReadStoreZoneColor();
            }

            return defaultData;
        }

        /// <summary>
        /// Writes the mode straight to the registry path rather than to profile storage; as async
        /// void it cannot be awaited.
        /// </summary>
        public static async void WriteModeReg(int mode)
        {
            await _omenHsaClient.WriteRegistryValue(FourZoneConsts.KeyFourZoneRootPath, FourZoneConsts.KeyModeName, mode, RegistryValueDataTypes.Dword);
        }

        /// <summary>
        /// Needs _storage, which InitialColorSettings creates.
        /// </summary>
        public static void WriteModeToStorage(int mode)
        {
            _storage.SetValue(FourZoneConsts.KeyModeName, mode);
        }

        public static void WriteDefaultModeToStorage(int mode)
        {
            _storage.SetValue(FourZoneConsts.KeyDefaultModeName, mode);
        }

        /// <summary>
        /// Returns the raw stored object, null when nothing has been written, and throws if
        /// _storage was never created.
        /// </summary>
        public static object ReadDefaultModeFromStorage()
        {
            return _storage.GetValue(FourZoneConsts.KeyDefaultModeName);
        }

        public static void WriteStaticColor(SolidColorBrush[] colorBrush)
        {
            //Write the Lighting setting to Storage and Sync to Cloud, the Multiple Profile Service uses the KeyFourZoneRoot
            //to call WriteStaticColor, it need call the WriteStorageZoneColor to write zone color to "Z"+index registry
            //there are multiple Zone Color keep in the Storage, under this profile service, the ReadStoreZoneColor only
            //read back the keys under "FourZoneLighting" registry instead of the whole HKCU\Software\IXVEVO\...\FourZoneLighting

            WriteStorageZoneColor(colorBrush);
        }
    }
}
