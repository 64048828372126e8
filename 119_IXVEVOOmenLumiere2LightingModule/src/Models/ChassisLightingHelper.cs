/*
 * Loads the default chassis lighting settings from an embedded JSON resource, overlays any values
 * saved under a per-user registry key, and publishes the merged result on the
 * ChassisLightingEvents pub/sub channel. All registry reads and writes share one key opened in the
 * static constructor. Each setting seeds the registry with its default when no value exists yet.
 * Lighting changes go to the BIOS through one shared ChassisLightingHSAClient.
 * InitialLightingSettings must run before DefaultSetting is read.
 */
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.PipeUtility;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.Model.DataStructure;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Lumiere2LightingModule.Models
{
    public struct ChassisLightingDefaultData
    {
        public ChassisLightingMode Mode;
        public ChassisAnimationType AnimationType;
        public ChassisAnimationSpeed AnimationSpeed;
        public int LightingOffWhenDim;
        public System.Windows.Media.SolidColorBrush[] StaticColorInfo;
    }

    public class ChassisLightingHelper
    {
        /// <summary>
        /// This single instance is used by every SetLighting call.
        /// </summary>
        static ChassisLightingHSAClient _hsaClient = new ChassisLightingHSAClient();

        private const string chassisDefaultDataJSONFilePath = "IXVEVO.Omen.Lumiere2LightingModule.JSON.ChassisLightingDefaultSetting.json";
        private const string errorHeader = "Lumiere2 Lighting Module {0} {1}";

        /// <summary>
        /// Cached JSON defaults, filled once by InitialLightingSettings and never changed by
        /// registry overrides.
        /// </summary>
        private static ChassisLightingDefaultData? lightingDefaultData = null;
        private static ResourceDictionary _resourceDictionary = null;

        private static RegistryKey rootKey = null;

        /// <summary>
        /// Built on first access from the module's LightingStyles.xaml and reused afterwards.
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    _resourceDictionary.Source = new Uri("/IXVEVO.Omen.Lumiere2LightingModule;component/Styles/LightingStyles.xaml", UriKind.Relative);
                }
                return _resourceDictionary;
            }
        }

        /// <summary>
        /// Throws InvalidOperationException if InitialLightingSettings has not yet loaded the
        /// defaults.
        /// </summary>
        public static ChassisLightingDefaultData DefaultSetting => lightingDefaultData.Value;

        /// <summary>
        /// A static pipe client to the named background pipe, created when the class is first used.
        /// </summary>
        public static PipeClientV2 pipeclient = new PipeClientV2("IXVEVO.Omen.Background.Lumiere2Lighting", null, false);
        /// <summary>
        /// CreateSubKey opens the key or creates it if it is missing. The null-conditional calls
        /// below skip the registry whenever rootKey is null.
        /// </summary>
        static ChassisLightingHelper()
        {
            rootKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis");
        }

        public static void InitialLightingSettings()
        {
            // Deserialization runs only on the first call. Later calls reuse the cached defaults
            // but still reapply the registry values.
            if (lightingDefaultData == null)
            {
                using (Stream jsonStream = CommonDataStructureHelper.GetAJsonStreamFromCommonDataStructure("IXVEVO.Omen.Core.Model.DataStructure.JSON.Lumiere2LightingDefaultSetting.json"))
                {
                    StreamReader reader = new StreamReader(jsonStream);
                    string lightingJsonData = reader.ReadToEnd();
                    lightingDefaultData = JsonConvert.DeserializeObject<ChassisLightingDefaultData>(lightingJsonData);
                }
            }
            // Value returns a copy of the struct, so the overrides below change only this copy and
            // not the cached defaults. The StaticColorInfo array is still shared between them.
            var settings = lightingDefaultData.Value;

            //load mode from Registry before publish
            var registyMode = ReadModeReg();
            // When the value is missing, the JSON default is persisted so later reads find it;
            // otherwise the stored value wins.
            if (registyMode == null)
            {
                WriteModeReg(settings.Mode);
            }
            else
            {
                settings.Mode = registyMode.Value;
            }
            //load AnimationType from Registry before publish
            var AnimationType = ReadAnimationTypeReg();
            if (AnimationType == null)
            {
                WriteAnimationTypeReg(settings.AnimationType);
            }
            else
            {
                settings.AnimationType = AnimationType.Value;
            }
            //load speed from Registry before publish
            var registySpeed = ReadAnimationSpeedReg();
            if (registySpeed == null)
            {
                WriteSpeedReg(settings.AnimationSpeed);
            }
            else
            {
                settings.AnimationSpeed = registySpeed.Value;
            }
            var lightOffSetting = ReadLightingOffWhenDimReg();
            if (lightOffSetting == null)
            {
                WriteLightingOffWhenDimReg(settings.LightingOffWhenDim);
            }
            else
            {
                settings.LightingOffWhenDim = (int)lightOffSetting;
            }

            //send mode with Default setting in Json
            OmenPubSubEventBase<ChassisLightingEvents<ChassisLightingDefaultData>, ChassisLightingDefaultData>.Instance.Publish(settings);
        }

        /// <summary>
        /// As an async void method, it returns to the caller at the first await and discards the
        /// code from BiosWmiCmd_SetLighting. Callers cannot await completion.
        /// </summary>
        public static async void SetLighting(Byte mode, byte[] data = null)
        {
            await _hsaClient.BiosWmiCmd_SetLighting(mode, data);
        }

        /// <summary>
        /// A value stored with a non-integer registry type fails the cast and is reported as null,
        /// which makes InitialLightingSettings overwrite it with the default. An integer outside
        /// the enum range is returned unchecked.
        /// </summary>
        public static ChassisLightingMode? ReadModeReg()
        {
            try
            {
                var mode = (int?)rootKey?.GetValue("Mode");
                return mode is null ? (ChassisLightingMode?)null : (ChassisLightingMode)mode;
            }
            catch
            {
                return null;
            }
        }

        public static void WriteModeReg(ChassisLightingMode mode)
        {
            rootKey?.SetValue("Mode", (int)mode);
        }

        public static ChassisAnimationSpeed? ReadAnimationSpeedReg()
        {
            try
            {
                var speed = (int?)rootKey?.GetValue("AnimationSpeed");
                return speed is null ? (ChassisAnimationSpeed?)null : (ChassisAnimationSpeed)speed;
            }
            catch
            {
                return null;
            }
        }

        public static void WriteSpeedReg(ChassisAnimationSpeed speed)
        {
            rootKey?.SetValue("AnimationSpeed", (int)speed);
        }

        public static ChassisAnimationType? ReadAnimationTypeReg()
        {
            try
            {
                var type = (int?)rootKey?.GetValue("AnimationType");
                return type is null ? (ChassisAnimationType?)null : (ChassisAnimationType)type;
            }
            catch
            {
                return null;
            }
        }

        public static void WriteAnimationTypeReg(ChassisAnimationType type)
        {
            rootKey?.SetValue("AnimationType", (int)type);
        }

        /// <summary>
        /// Follows the same null-on-missing-or-non-integer rule as the enum readers, without any
        /// range check.
        /// </summary>
        public static int? ReadLightingOffWhenDimReg()
        {
            try
            {
                return (int?)rootKey?.GetValue("LightingOffWhenDim");
            }
            catch
            {
                return null;
            }
        }

        public static void WriteLightingOffWhenDimReg(int setting)
        {
            rootKey?.SetValue("LightingOffWhenDim", setting);
        }
    }
}
