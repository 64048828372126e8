/*
 * Keeps the chassis lighting settings in registry values under HKEY_CURRENT_USER and turns them
 * into BIOS lighting commands. The static constructor opens one key that every read and write
 * shares. InitialColorSettings must run first: it loads the built-in defaults once from an
 * embedded JSON resource and writes a default for each of the four values that is missing.
 * CurrentSetting rereads the registry on each access. LightingEffectOn and LightingEffectOff map
 * the stored mode, animation type and speed to a mode byte plus optional data, then send them
 * through ChassisLightingHSAClient on a background task without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media;
using IXVEVO.Omen.Background.Lumiere2LightingBg.Enums;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.Lumiere2LightingBg
{
    public class ChassisLightingHelper
    {
        private static ChassisLightingHSAClient _hsaClient = new ChassisLightingHSAClient();
        private static ChassisLightingDefaultData? lightingDefaultData = null;
        private static ChassisLightingDefaultData lightingCurrentData;

        /// <summary>
        /// Throws InvalidOperationException if read before InitialColorSettings has filled
        /// lightingDefaultData.
        /// </summary>
        public static ChassisLightingDefaultData DefaultSetting => lightingDefaultData.Value;

        public static ChassisLightingDefaultData CurrentSetting
        {
            get
            {
                // Each .Value throws if its registry value is missing or unreadable, and
                // InitialColorSettings prevents that by seeding defaults. Only the four
                // registry-backed fields are refreshed, and StaticColorInfo keeps whatever
                // lightingCurrentData already held.
                lightingCurrentData.Mode = ReadModeReg().Value;
                lightingCurrentData.AnimationType = ReadAnimationTypeReg().Value;
                lightingCurrentData.AnimationSpeed = ReadAnimationSpeedReg().Value;
                lightingCurrentData.LightingOffWhenDim = ReadLightingOffWhenDimReg().Value;
                return lightingCurrentData;
            }
        }


        /// <summary>
        /// Maps the stored speed to the data byte sent after the mode byte, so Medium sends 0x05.
        /// </summary>
        public static readonly Dictionary<ChassisAnimationSpeed, byte> Speed = new Dictionary<ChassisAnimationSpeed, byte>()
        {
            { ChassisAnimationSpeed.Short, 0x02 },
            { ChassisAnimationSpeed.Medium, 0x05 },
            { ChassisAnimationSpeed.Long, 0x0A }
        };
        /// <summary>
        /// Maps the animation type to the mode byte sent to the BIOS, which differs from the enum's
        /// ordinal: Blinking is 1 in the enum but is sent as 0x03.
        /// </summary>
        public static readonly Dictionary<ChassisAnimationType, byte> Animation = new Dictionary<ChassisAnimationType, byte>()
        {
            { ChassisAnimationType.Breathing, 0x01 },
            { ChassisAnimationType.Blinking, 0x03 }
        };

        static RegistryKey rootKey = null;
        static ChassisLightingHelper()
        {
            // Creates the key if it is absent and keeps it open for every later read and write.
            rootKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis");
        }

        public static void InitialColorSettings()
        {
            // The JSON default is read only on the first call, and later calls reuse the cached
            // value.
            if (!lightingDefaultData.HasValue)
            {
                using (Stream jsonStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.JSON.Lumiere2LightingDefaultSetting.json"))
                {
                    var jsonText = new StreamReader(jsonStream).ReadToEnd();
                    lightingDefaultData = JsonConvert.DeserializeObject<ChassisLightingDefaultData>(jsonText);
                }
            }

            var defaultSetting = lightingDefaultData.Value;
            // Each setting is written from the default only when its registry value is absent, so
            // values already stored are kept.
            var isModeReg = ReadModeReg();
            if (!isModeReg.HasValue)
            {
                WriteModeReg(defaultSetting.Mode);
            }
            else
            {
                defaultSetting.Mode = isModeReg.Value;
            }

            var isAnimationTypeReg = ReadAnimationTypeReg();
            if (!isAnimationTypeReg.HasValue)
            {
                WriteAnimationTypeReg(defaultSetting.AnimationType);
            }
            else
            {
                defaultSetting.AnimationType = isAnimationTypeReg.Value;
            }

            var isAnimationSpeedReg = ReadAnimationSpeedReg();
            if (!isAnimationSpeedReg.HasValue)
            {
                WriteAnimationSpeedReg(defaultSetting.AnimationSpeed);
            }
            else
            {
                defaultSetting.AnimationSpeed = isAnimationSpeedReg.Value;
            }



            var isLightingOffWhenDimReg = ReadLightingOffWhenDimReg();
            if (!isLightingOffWhenDimReg.HasValue)
            {
                WriteLightingOffWhenDimReg(defaultSetting.LightingOffWhenDim);
            }
            else
            {
                defaultSetting.LightingOffWhenDim = isLightingOffWhenDimReg.Value;
            }
        }


        public static ChassisLightingMode? ReadModeReg()
        {
            try
            {
                // Unboxing to int? works for a DWORD value and gives null when the value is
                // missing. A value stored with another type throws, is caught and also returns
                // null, after which InitialColorSettings overwrites it with the default. The int
                // is cast to the enum without a range check, so an unlisted number passes through
                // unchanged.
                int? mode = (int?)rootKey?.GetValue(LightingConsts.KeyModeName);
                return mode.HasValue ? (ChassisLightingMode)mode.GetValueOrDefault() : (ChassisLightingMode?)null;
            }
            catch { return null; }
        }
        public static void WriteModeReg(ChassisLightingMode mode)
        {
            // SetValue with an int stores a DWORD, which the read methods unbox back to int.
            rootKey?.SetValue(LightingConsts.KeyModeName, (int)mode);
        }

        public static ChassisAnimationSpeed? ReadAnimationSpeedReg()
        {
            try
            {
                int? speed = (int?)rootKey?.GetValue(LightingConsts.KeyAnimationSpeed);
                return speed.HasValue ? (ChassisAnimationSpeed)speed.GetValueOrDefault() : (ChassisAnimationSpeed?)null;
            }
            catch { return null; }
        }
        public static void WriteAnimationSpeedReg(ChassisAnimationSpeed speed)
        {
            rootKey?.SetValue(LightingConsts.KeyAnimationSpeed, (int)speed);
        }

        public static ChassisAnimationType? ReadAnimationTypeReg()
        {
            try
            {
                int? type = (int?)rootKey?.GetValue(LightingConsts.KeyAnimationType);
                return type.HasValue ? (ChassisAnimationType)type.GetValueOrDefault() : (ChassisAnimationType?)null;
            }
            catch { return null; }

        }
        public static void WriteAnimationTypeReg(ChassisAnimationType type)
        {
            rootKey?.SetValue(LightingConsts.KeyAnimationType, (int)type);
        }

        public static int? ReadLightingOffWhenDimReg()
        {
            try
            {
                // Returned as a plain int, and callers treat any nonzero value as on.
                return (int?)rootKey?.GetValue(LightingConsts.KeyLightingOffWhenDim);
            }
            catch { return null; }
        }

        public static void WriteLightingOffWhenDimReg(int setting)
        {
            rootKey?.SetValue(LightingConsts.KeyLightingOffWhenDim, setting);
        }



        /// <summary>
        /// This struct is both the shape of the embedded default JSON and the type CurrentSetting
        /// returns. Because it is a struct, each read returns a copy, so changing a returned value
        /// does not change the cached settings.
        /// </summary>
        public struct ChassisLightingDefaultData { public ChassisLightingMode Mode; public ChassisAnimationType AnimationType; public ChassisAnimationSpeed AnimationSpeed; public int LightingOffWhenDim; public SolidColorBrush[] StaticColorInfo; }

        public static async Task<int> SetLighting(byte mode, byte[] data = null)
        {
            var result = await _hsaClient.BiosWmiCmd_SetLighting(mode, data);
            // Only failed calls are logged, and -1 is what the client returns when the BIOS call
            // threw or gave no reply.
            if (result == -1)
            {
                OMENEventSource.Log.Info($"Lumiere2Lighting: SetLighting, mode={mode},data={data}, result={result}");
            }
            return result;
        }

        public static void LightingEffectOff()
        {
            // The task is not awaited, so the caller returns before the command is sent and never
            // sees its result.
            Task.Run(async () => await SetLighting(0xFF, null));
        }

        public static void LightingEffectOn()
        {
            Task.Run(async () =>
            {
                // Reads the registry again here, so the command follows the latest stored
                // settings. A mode outside the three cases sends nothing.
                switch (CurrentSetting.Mode)
                {
                    case ChassisLightingMode.Static:
                        // Static is sent as mode byte 0 with no data, which matches the enum's
                        // ordinal.
                        await SetLighting((int)ChassisLightingMode.Static, null);
                        break;
                    case ChassisLightingMode.Animation:
                        // For example, Animation with Blinking and Medium sends mode 0x03 and data
                        // {0x05}, and the client adds the zone byte in front.
                        byte speed = Speed[CurrentSetting.AnimationSpeed];
                        await SetLighting(Animation[CurrentSetting.AnimationType], new byte[] { speed });
                        break;
                    case ChassisLightingMode.Off:
                        await SetLighting(0xFF, null);
                        break;
                }
            });
        }

    }
}
