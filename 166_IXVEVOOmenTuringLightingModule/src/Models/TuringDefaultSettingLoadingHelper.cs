/*
 * Loads the built-in default lighting settings once from a JSON resource embedded in the assembly
 * and exposes them read-only through the setting-helper interface. A static constructor picks the
 * resource by the detected optional device and, for the four listed device values, by the arcane
 * flag. It then deserializes the resource into one shared object that every instance reads. Writes
 * through the interface are dropped, so the defaults cannot change at run time.
 */
using IXVEVO.Omen.Core.Model.Device.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.TuringLightingModule.Enum;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// The loading helper of the default setting.
    /// </summary>
    public class TuringDefaultSettingLoadingHelper : ITuringSettingHelper
    {
        /// <summary>
        /// Shared by all instances and filled once by the static constructor, which runs before any
        /// member is first used.
        /// </summary>
        private static TuringDefaultJson _turingDefault;
        #region ctor define part
        static TuringDefaultSettingLoadingHelper()
        {
            string embedJsonFilePath;
            // The four listed devices share one branch that chooses between two resources; any
            // other value falls to the plain default resource.
            switch (DeviceModel.OmenOptionalDevice.Value)
            {
                case OmenOptionalDeviceEnum.Ducati_H6000:
                case OmenOptionalDeviceEnum.Ducati_4080:
                case OmenOptionalDeviceEnum.Ducati_4090:
                case OmenOptionalDeviceEnum.Triumph_4070:
                    {
                        if (SnowballLightingHelper.IsArcane)
                        {
                            embedJsonFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.DefaultSetting - Arcane.json";
                        }
                        else
                        {
                            embedJsonFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.DefaultSetting - 4090.json";
                        }
                        break;
                    }
                default:
                    embedJsonFilePath = "IXVEVO.Omen.TuringLightingModule.JSON.DefaultSetting.json";
                    break;
            };

            TuringDefaultSettingLoadingHelper._turingDefault = new TuringDefaultJson();
            // The string is a manifest resource name, so it must match the embedded file's full
            // resource name exactly.
            using (Stream myFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embedJsonFilePath))
            {
                TuringDefaultSettingLoadingHelper._turingDefault =
                    JsonConvert.DeserializeObject<TuringDefaultJson>(new StreamReader(myFileStream).ReadToEnd());
            }
        }
        public TuringDefaultSettingLoadingHelper()
        {
        }

        #endregion

        #region ITuringSettingHelper Member
        /// <inheritdoc/>
        public TuringLightingModeEnum LightingMode
        {
            get => _turingDefault.LightingMode;
            // Empty setter: the loaded default mode is kept as it is.
            set
            {
            }
        }
        /// <inheritdoc/>
        public SolidColorBrush StaticColorBrush
        {
            get => _turingDefault.StaticColorBrush;
            // Empty setter; the getter hands out the shared brush itself, unlike GetAnimationData,
            // which returns a clone.
            set
            {
            }
        }
        /// <inheritdoc/>
        public TuringLightingAnimationInfo GetAnimationData() => _turingDefault.AnimationData.Clone() as TuringLightingAnimationInfo;
        /// <inheritdoc/>
        public void SetAnimationData(TuringLightingAnimationInfo animationData)
        {
        }
        #endregion
    }
}
