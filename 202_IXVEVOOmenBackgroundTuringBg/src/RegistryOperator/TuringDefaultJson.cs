/*
 * Supplies the read-only default lighting setting. A static constructor picks the embedded JSON
 * resource by device model and deserialises it into one TuringDefaultJson, which every helper
 * instance shares. TuringUserSetttingLoadingHelper falls back to these values when the registry
 * has none or cannot be read.
 */
using IXVEVO.Omen.Background.TuringBg.Enums;
using System;
using System.IO;
using System.Reflection;
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using Newtonsoft.Json;

namespace IXVEVO.Omen.Background.TuringBg.RegistryOperator
{
    /// <summary>
    /// Deserialisation target for the embedded default-setting JSON.
    /// </summary>
    public class TuringDefaultJson
    {
        public TuringLightingModeEnum LightingMode { get; set; }
        public System.Windows.Media.SolidColorBrush StaticColorBrush { get; set; }
        public TuringLightingAnimationInfo AnimationData { get; set; }
    }

    public class TuringDefaultSettingLoadingHelper : ITuringSettingHelper
    {
        private static TuringDefaultJson _turingDefault;

        /// <summary>
        /// Runs once per process, on first use of the type. A missing resource or bad JSON makes it
        /// throw, which surfaces as a TypeInitializationException, and every later use of the type
        /// fails as well.
        /// </summary>
        static TuringDefaultSettingLoadingHelper()
        {
            var productPid = DeviceModel.OmenOptionalDevice.Value;
            string jsonResourceName;
            if (productPid == OmenOptionalDeviceEnum.Ducati_H6000
                || productPid == OmenOptionalDeviceEnum.Ducati_4080
                || productPid == OmenOptionalDeviceEnum.Ducati_4090
                || productPid == OmenOptionalDeviceEnum.Triumph_4070)
            {
                jsonResourceName = @"IXVEVO.Omen.Background.TuringBg.JSON.DefaultSetting - 4090.json";
            }
            else
            {
                jsonResourceName = @"IXVEVO.Omen.Background.TuringBg.JSON.DefaultSetting.json";
            }

            _turingDefault = new TuringDefaultJson();
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(jsonResourceName))
            {
                _turingDefault = JsonConvert.DeserializeObject<TuringDefaultJson>(new StreamReader(stream).ReadToEnd());
            }
        }

        public TuringLightingModeEnum LightingMode
        {
            get => _turingDefault.LightingMode;
            // The defaults are read-only: both setters and SetAnimationData throw, and only the
            // getters and GetAnimationData are usable.
            set => throw new NotImplementedException("This setter should not be called.");
        }
        public System.Windows.Media.SolidColorBrush StaticColorBrush
        {
            get => _turingDefault.StaticColorBrush;
            set => throw new NotImplementedException("This setter should not be called.");
        }

        /// <summary>
        /// Returns the same shared instance on every call, so a caller that modifies it changes the
        /// defaults for all later callers in the process.
        /// </summary>
        public TuringLightingAnimationInfo GetAnimationData()
        {
            return _turingDefault.AnimationData;
        }

        public void SetAnimationData(TuringLightingAnimationInfo animationData)
        {
            throw new NotImplementedException("This function should not be called.");
        }
    }
}
