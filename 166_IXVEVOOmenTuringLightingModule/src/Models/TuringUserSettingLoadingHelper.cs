/*
 * Keeps the user's lighting settings in memory and mirrors each change into the current user's
 * registry. The mode is saved as an integer, the static color as a color string and the animation
 * as JSON. The constructor loads these values and fills in missing animations from the default
 * helper. If any read fails, it falls back to the defaults and writes them back, so the registry
 * is complete at the next start. Every setter writes the registry at once.
 */
using IXVEVO.Omen.Core.UI.Common.Converter;
using IXVEVO.Omen.TuringLightingModule.Enum;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Windows.Media;

namespace IXVEVO.Omen.TuringLightingModule.Models
{
    /// <summary>
    /// The loading helper of user defined setting.
    /// </summary>
    public class TuringUserSettingLoadingHelper : ITuringSettingHelper
    {
        #region ctor define zone
        /// <summary>
        /// The ctor of user setting loading helper.
        /// </summary>
        /// <param name="theDefaultSetting">The loading helper of the default setting.</param>
        public TuringUserSettingLoadingHelper(ITuringSettingHelper theDefaultSetting)
        {
            try
            {
                // Opens the key for writing and creates it if absent, so the setters below can
                // save values.
                this._regPath = Registry.CurrentUser.CreateSubKey(TuringUserSettingLoadingHelper.keyPath, true);
                this._regAnimationPath = this._regPath.CreateSubKey(TuringUserSettingLoadingHelper.animationPath);
                this._regStaticPath = this._regPath.CreateSubKey(TuringUserSettingLoadingHelper.staticPath);

                // Unboxing a missing value (null) or a non-integer value throws, which sends the
                // whole load to the catch path and resets every setting to the defaults.
                this._lightingMode = (TuringLightingModeEnum)this._regPath.GetValue(TuringUserSettingLoadingHelper.keyLightingMode);

                var jsonString = this._regAnimationPath.GetValue(keyAnimationInfo) as string;
                if (jsonString == null)
                {
                    this._animationData = theDefaultSetting.GetAnimationData();
                }
                else
                {
                    this._animationData = JsonConvert.DeserializeObject<TuringLightingAnimationInfo>(jsonString);
                    var defaultAnimation = theDefaultSetting.GetAnimationData();
                    // Backfills animations the saved data lacks: with 4 default entries and 2
                    // saved, clones of default entries 2 and 3 are appended; a longer saved list
                    // is kept unchanged.
                    if (defaultAnimation.Animations.Count - this._animationData.Animations.Count > 0)
                    {
                        for (int i = this._animationData.Animations.Count; i < defaultAnimation.Animations.Count; i++)
                        {
                            this._animationData.Animations.Add((BasicAnimation)defaultAnimation.Animations[i].Clone());
                        }
                    }
                }

                var staticString = this._regStaticPath.GetValue(TuringUserSettingLoadingHelper.keyStaticBrush) as string;
                // Parses the string written by the StaticColorBrush setter back into a brush
                // through the shared color converter.
                this._staticColor = (SolidColorBrush)KBAdvColorConverter.conv.ConvertFromString(staticString);
            }
            catch
            {
                // if there is something wrong... we use the default setting to update the registry.
                this._regPath = Registry.CurrentUser.CreateSubKey(TuringUserSettingLoadingHelper.keyPath, true);
                this._regAnimationPath = this._regPath.CreateSubKey(TuringUserSettingLoadingHelper.animationPath);
                this._regStaticPath = this._regPath.CreateSubKey(TuringUserSettingLoadingHelper.staticPath);

                // Goes through the property setter so the default mode is also written to the
                // registry.
                this.LightingMode = theDefaultSetting.LightingMode;
                this._animationData = theDefaultSetting.GetAnimationData();
                // Passes the just-loaded defaults back in only to serialize them into the
                // registry; the method stores a clone.
                this.SetAnimationData(this.AnimationData);
                this.StaticColorBrush = theDefaultSetting.StaticColorBrush;
            }
        }
        #endregion

        #region Registry define part
        private const string keyPath = @"SOFTWARE\IXVEVO\OMEN Ally\TuringLighting";
        private const string keyLightingMode = "CurrentLightingMode";

        private const string animationPath = "Animation";
        private const string keyAnimationInfo = "AnimationInformation";

        private const string staticPath = "Static";
        private const string keyStaticBrush = "StaticBrush";

        /// <summary>
        /// Opened in the constructor and kept for the object's lifetime; every setter writes
        /// through them.
        /// </summary>
        private RegistryKey _regPath;
        private RegistryKey _regAnimationPath;
        private RegistryKey _regStaticPath;

        private TuringLightingModeEnum _lightingMode;
        private SolidColorBrush _staticColor;
        private TuringLightingAnimationInfo _animationData;
        #endregion

        #region ITuringSettingHelper Member
        /// <inheritdoc/>
        public TuringLightingModeEnum LightingMode
        {
            get => this._lightingMode;
            set
            {
                this._lightingMode = value;
                this._regPath.SetValue(TuringUserSettingLoadingHelper.keyLightingMode, (int)this._lightingMode);
            }
        }

        /// <inheritdoc/>
        public SolidColorBrush StaticColorBrush
        {
            get => this._staticColor;
            set
            {
                this._staticColor = value;
                // The color is written as an ARGB hex string such as #FFFF0000, which the
                // constructor parses back.
                this._regStaticPath.SetValue(TuringUserSettingLoadingHelper.keyStaticBrush, this._staticColor.Color.ToString());
            }
        }

        /// <summary>
        /// Represents the stored animation data.
        /// </summary>
        public TuringLightingAnimationInfo AnimationData
        {
            get => this._animationData;
            set
            {
                // Unlike SetAnimationData, this stores the caller's object itself rather than a
                // clone, so later edits to it change the cache without reaching the registry.
                this._animationData = value;
                var json = JsonConvert.SerializeObject(this._animationData);
                this._regAnimationPath.SetValue(TuringUserSettingLoadingHelper.keyAnimationInfo, json);
            }
        }

        /// <inheritdoc/>
        public TuringLightingAnimationInfo GetAnimationData() => this._animationData.Clone() as TuringLightingAnimationInfo;
        /// <inheritdoc/>
        public void SetAnimationData(TuringLightingAnimationInfo animationData)
        {
            // Cloning first makes the cache and the registry JSON match even if the caller keeps
            // editing its own object.
            this._animationData = animationData.Clone() as TuringLightingAnimationInfo;
            var json = JsonConvert.SerializeObject(this._animationData);
            this._regAnimationPath.SetValue(TuringUserSettingLoadingHelper.keyAnimationInfo, json);
        }
        #endregion
    }
}
