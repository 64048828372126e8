/*
 * Static helpers for the lighting module: a lazily loaded resource dictionary for the module's
 * styles, a factory that picks a lighting control model for each display product, a lookup from
 * region names to control names, and one shared Random instance. The only state kept between calls
 * is the cached dictionary and the Random.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using System.Windows;

namespace IXVEVO.Omen.AccessoryMonitorLightingModule.Models
{
    public class AccessoryMonitorLightingHelper
    {
        #region Expose

        /// <summary>
        /// Gets the data store that using for Monitor lighting.
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                // Built on the first get and stored in _resourceDictionary, so later gets return
                // the same instance.
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary
                    {
                        Source = new System.Uri("/IXVEVO.Omen.AccessoryMonitorLightingModule;component/Styles/AccessoryMonitorLightingStyle.xaml", System.UriKind.Relative),
                    };
                }

                return _resourceDictionary;
            }
        }

        /// <summary>
        /// Get LightingControlModel from display product
        /// </summary>
        /// <param name="displayProduct">The display product</param>
        /// <returns>Return the specific LightingControlModel</returns>
        public static object GetLightingControlModel(DisplayProductEnum displayProduct)
        {
            // The result is returned as object, so callers cast it to the model type they need.
            // The three Crash products share AllStarsLightingControlModel, and any unlisted
            // product gets the base model with its default codes and false capability flags.
            switch (displayProduct)
            {
                case DisplayProductEnum.Kimura:
                    return new KimuraLightingControlModel(displayProduct);
                case DisplayProductEnum.Turbulence:
                    return new TurbulenceLightingControlModel(displayProduct);
                case DisplayProductEnum.Jawa:
                    return new JawaLightingControlModel(displayProduct);
                case DisplayProductEnum.Ewok:
                    return new EwokLightingControlModel(displayProduct);
                case DisplayProductEnum.Mew:
                    return new MewLightingControlModel(displayProduct);
                case DisplayProductEnum.Crash6:
                case DisplayProductEnum.Crash5:
                case DisplayProductEnum.Crash:
                    return new AllStarsLightingControlModel(displayProduct);
                case DisplayProductEnum.MegaDrive27:
                    return new MegaDriveLightingControlModel(displayProduct);
                default:
                    return new AccessoryMonitorLightingControlModel(displayProduct);
            }
        }
        #endregion

        #region GetControlName
        public static string GetControlName(string regionName)
        {
            string controlName = string.Empty;
            // Matching is exact and case-sensitive. An unknown region name returns an empty
            // string, not null.
            switch (regionName)
            {
                case "KimuraLightingRegion":
                    controlName = "KimuraLightingControl";
                    break;
                case "TurbulenceLightingRegion":
                    controlName = "TurbulenceLightingControl";
                    break;
                case "JawaLightingRegion":
                    controlName = "JawaLightingControl";
                    break;
                case "EwokLightingRegion":
                    controlName = "EwokLightingControl";
                    break;
                case "MewLightingRegion":
                    controlName = "MewLightingControl";
                    break;
                case "CrashLightingRegion":
                    controlName = "CrashLightingControl";
                    break;
                case "SpikeLightingRegion":
                    controlName = "SpikeLightingControl";
                    break;
                case "SlyLightingRegion":
                    controlName = "SlyLightingControl";
                    break;
                case "MegaDriveLightingRegion":
                    controlName = "MegaDriveLightingControl";
                    break;
            }

            return controlName;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Holds null until the ResourceDictionary getter first runs, despite the null-forgiving
        /// initializer.
        /// </summary>
        private static ResourceDictionary _resourceDictionary = null!;

        /// <summary>
        /// Created once with the type and shared by every caller through RandomCreator.
        /// </summary>
        private static readonly System.Random _randomCreator = new System.Random();

        /// <summary>
        /// Gets the random number creator.
        /// </summary>
        public static System.Random RandomCreator => _randomCreator;
        #endregion
    }
}
