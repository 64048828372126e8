/*
 * Supplies default lighting settings: a fixed Animation mode, full brightness, red static colors
 * and animation data. Both GetAnimationData overloads go through SetDefaultEffectList, which fills
 * the effect defaults of the shared aniModeData field only while its list is still null, then
 * reset the selected effect to 0 and replace EffectList with an empty dictionary. The field itself
 * is returned, not a copy, so every call hands out the same object and clears whatever effect
 * settings were stored in it. The device name chooses between a seven-entry and a four-entry
 * default list, but only on the call that first fills it.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.Model.DataStructure.Modules.FuryMemoryLighting
{
    /// <summary>
    /// Fury Memory Lighting Service Setting Data Structure
    /// </summary>
    public class SettingDataModel
    {
        // Animation Mode Data
        private AnimationModeData aniModeData;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SettingDataModel()
        {
        }

        /// <summary>
        /// Not Support Mode - Leave it be
        /// </summary>
        /// <returns></returns>
        public virtual LightingMode GetLightingMode()
        {
            // Virtual, so a derived class can report another mode; here the mode is fixed to
            // Animation, with no state read.
            return LightingMode.Animation;
        }

        /// <summary>
        /// Not Support Brightness - Leave it be
        /// </summary>
        /// <returns></returns>
        public virtual LEDBrightnessLevel GetLEDBrightness()
        {
            // Always full brightness; no stored setting is consulted.
            return LEDBrightnessLevel.Brightness_100;
        }

        /// <summary>
        /// Static Data - Leave it be
        /// </summary>
        /// <returns></returns>
        public virtual StaticModeData GetStaticData()
        {
            // A new object per call, so callers may change it freely; both colors are the shared
            // frozen Brushes.Red.
            return new StaticModeData()
            {
                Color = Brushes.Red,
                DefaultColor = Brushes.Red
            };
        }

        /// <summary>
        /// Animation Data
        /// </summary>
        /// <returns></returns>
        public virtual AnimationModeData GetAnimationData()
        {
            // Called with no device, so the default empty string takes the non-special branch when
            // the list is still unset.
            SetDefaultEffectList();

            // set default effect value
            aniModeData.Effect = 0;

            // Replacing EffectList drops any per-effect settings held by the shared object from an
            // earlier call; Effect was reset to 0, the first default entry, just before.
            aniModeData.EffectList = new Dictionary<int, LightingAnimationData>();

            // Returns the field itself, so the caller and any later caller hold the same instance.
            return aniModeData;
        }

        /// <summary>
        /// Animation Data - based on device name
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public virtual AnimationModeData GetAnimationData(string device)
        {
            // The device only matters if the default list is still null; once filled, a later call
            // with another name keeps the first list.
            SetDefaultEffectList(device);

            // set default effect value
            aniModeData.Effect = 0;

            // Same reset as the parameterless overload: selected effect 0 and an empty effect
            // dictionary on every call.
            aniModeData.EffectList = new Dictionary<int, LightingAnimationData>();

            // Returns the shared field, not a copy.
            return aniModeData;
        }

        /// <summary>
        /// Set Default Effect List
        /// </summary>
        /// <param name="device"></param>
        private void SetDefaultEffectList(string device = "")
        {
            // Builds the defaults once: a list already present, from either overload, is kept as
            // is, so this method never rebuilds or merges.
            if (aniModeData.DefaultEffectList == null)
            {
                // Trim and ToLower make the match loose: " ADATA " and "Adata" both pick the
                // seven-entry list, while a null device would throw at Trim.
                if (device.Trim().ToLower() == "adata")
                {
                    // Define special color
                    SolidColorBrush orangeBrush = new SolidColorBrush(Color.FromRgb(0xCF, 0x4F, 0x00));

                    // Seven defaults, effects 0 to 6; compared with the other list, effects 1 and
                    // 3 keep a Galaxy scheme theme, and effect 4 starts with two colors, the
                    // orange brush and then red. Unlike the Brushes entries, that orange brush is
                    // a new unfrozen brush, so it belongs to the thread that built the list.
                    aniModeData.DefaultEffectList = new List<LightingAnimationData>()
                    {
                        new LightingAnimationData
                        {
                            // Effect 0, the one both GetAnimationData overloads select, scrolls
                            // right to left at slow speed; effects 1 to 6 run at medium speed with
                            // no direction.
                            Effect = 0,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.DIRECTION_RIGHT_TO_LEFT,
                            Speed = LedRunSpeed.LED_RUN_SPEED_SLOW,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 1,
                            Theme = CommonAnimationTheme.Custom,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 2,
                            Theme = CommonAnimationTheme.Custom,
                            SchemeTheme = null,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 3,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM
                        },
                        new LightingAnimationData
                        {
                            Effect = 4,
                            Theme = CommonAnimationTheme.Custom,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                orangeBrush,
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 5,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 6,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        }
                    };
                }
                else
                {
                    // Four defaults, effects 0 to 3, for any other name or the empty default; only
                    // effect 0 keeps a scheme theme, the other three set it to null.
                    aniModeData.DefaultEffectList = new List<LightingAnimationData>()
                    {
                        new LightingAnimationData
                        {
                            // Same slow right-to-left effect 0 as the other list; effect 3 sets no
                            // CustomColors in either list, so it keeps whatever
                            // LightingAnimationData starts with.
                            Effect = 0,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = CommonAnimationTheme.Galaxy,
                            Direction = LedDirections.DIRECTION_RIGHT_TO_LEFT,
                            Speed = LedRunSpeed.LED_RUN_SPEED_SLOW,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 1,
                            Theme = CommonAnimationTheme.Custom,
                            SchemeTheme = null,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 2,
                            Theme = CommonAnimationTheme.Custom,
                            SchemeTheme = null,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM,
                            CustomColors = new List<SolidColorBrush>()
                            {
                                Brushes.Red
                            }
                        },
                        new LightingAnimationData
                        {
                            Effect = 3,
                            Theme = CommonAnimationTheme.Galaxy,
                            SchemeTheme = null,
                            Direction = LedDirections.None,
                            Speed = LedRunSpeed.LED_RUN_SPEED_MEDIUM
                        }
                    };
                }
            }
        }
    }
}
