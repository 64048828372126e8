/*
 * Gathers the keyboard lighting enums and string constants used by the lighting models, plus a
 * converter between these enums and the McuSDK2 lighting enums. Several enums give many names to
 * one value, so code comparing them sees those names as equal. McuCommonConverter keeps three
 * static dictionaries; each forward method indexes its dictionary, and each reverse method scans
 * it for a matching value and falls back to the default key when nothing matches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class KeyboardLightingConsts
    {
        /// <summary>
        /// Byte-backed and packed at index 1 of the effect bytes: 0 applies the color to all keys,
        /// 1 to the selected keys.
        /// </summary>
        public enum AssigningColors : byte
        {
            ASSIGNING_COLORS_ALL_KEY = 0,
            ASSIGNING_COLORS_SELECTED_KEY = 1,
        }

        /// <summary>
        /// For one to four colors the value is the count minus one, e.g. three colors is 2; 4 marks
        /// a preset.
        /// </summary>
        public enum ColorNumbers
        {
            COLOR_NUMBER_SINGLE_COLOR = 0,
            COLOR_NUMBER_TWO_COLORS = 1,
            COLOR_NUMBER_THREE_COLORS = 2,
            COLOR_NUMBER_FOUR_COLORS = 3,
            COLOR_NUMBER_PRESET = 4,
        }

        public enum ColorPicker
        {
            Basic,
            Advanced
        }

        public enum CommonButtonActions
        {
            Apply,
            Discard,
            Restore,
            Reset,
            Ok
        }

        /// <summary>
        /// Foreground is 0 and Background 1; None is -1 so it never collides with a real zone.
        /// </summary>
        public enum CurZone
        {
            Foreground,
            Background,
            None = -1,
        }

        /// <summary>
        /// Implicit values 0 to 7 in declaration order, e.g. DIRECTION_UP is 4; all eight are keys
        /// in the wave direction mapping below.
        /// </summary>
        public enum Directions
        {
            DIRECTION_OUTWARD = 0,
            DIRECTION_INWARD,
            DIRECTION_RIGHT_TO_LEFT,
            DIRECTION_LEFT_TO_RIGHT,
            DIRECTION_UP,
            DIRECTION_DOWN,
            DIRECTION_CLOCKWISE,
            DIRECTION_COUNTER_CLOCKWISE,
        }

        /// <summary>
        /// Pack URI path with two format slots; formatting it with "up" and "hover" gives
        /// .../KBLightingDirection/up-hover.png.
        /// </summary>
        public const string DirectionImgPath = @"/IXVEVO.Omen.Core.UI.Common;component/Assets/KBLightingDirection/{0}-{1}.png";

        public const string Down = @"down";

        public const string Inwards = @"inwards";

        public const string Left = @"left";

        public const string Outwards = @"outwards";

        public const string Right = @"right";

        public const string Up = @"up";

        public const string Clockwise = @"clockwise";
        public const string CounterClockwise = @"counter-clockwise";

        public const string Active = @"active";

        public const string Default = @"default";

        public const string Hover = @"hover";

        /// <summary>
        /// Fixes the decimal separator to a dot, so a double formatted or parsed with it reads
        /// "1.5" under any current culture, where a comma culture would give "1,5".
        /// </summary>
        public static NumberFormatInfo Numberformat = new NumberFormatInfo { NumberDecimalSeparator = "." };


        /// <summary>
        /// Implicit values 0 to 2, packed at index 20 of the effect bytes.
        /// </summary>
        public enum Intensities
        {
            INTENSITY_SMALL = 0,
            INTENSITY_MEDIUM,
            INTENSITY_BIG,
        }

        /// <summary>
        /// Themes is 0 and Custom 1 implicitly, so the explicit 2 and 3 follow on without a gap.
        /// </summary>
        public enum KbColorScheme
        {
            Themes,
            Custom,
            COLOR_SCHEME_SINGLE = 2,
            Preset = 3,
        }

        /// <summary>
        /// Implicit values run 0 to 7 from SHOW_MODE_SINGLE_COLOR to Custom, so Galaxy is 6;
        /// Volcano, Jungle and Ocean are aliases of 2, 3 and 4. For an aliased value, ToString may
        /// return either name.
        /// </summary>
        public enum KbThemes
        {
            SHOW_MODE_SINGLE_COLOR = 0,
            SHOW_MODE_MULTI_COLOR,
            SHOW_MODE_PRESET_VOLCANO,
            SHOW_MODE_PRESET_JUNGLE,
            SHOW_MODE_PRESET_OCEAN,
            SHOW_MODE_PRESET_RAINBOW,
            Galaxy,
            Custom,
            Volcano = SHOW_MODE_PRESET_VOLCANO,
            Jungle = SHOW_MODE_PRESET_JUNGLE,
            Ocean = SHOW_MODE_PRESET_OCEAN,
            Quake = 8, // value not given by any file; check on hardware
            Game = 9, // value not given by any file; check on hardware
            White = 10, // value not given by any file; check on hardware
            Neon = 11, // value not given by any file; check on hardware
            None = 12, // value not given by any file; check on hardware
        }

        /// <summary>
        /// Only three distinct values exist, 0, 1 and 2; every other name is an alias, e.g. None,
        /// Low and Slow are all 0, and High, Fast and Flashly are all 2. A switch cannot list two
        /// aliases as separate cases, and any alias finds the same converter entry.
        /// </summary>
        public enum LedRunSpeed
        {
            LED_RUN_SPEED_SLOW = 0,
            LED_RUN_SPEED_MEDIUM,
            LED_RUN_SPEED_FAST,
            Slow = LED_RUN_SPEED_SLOW,
            Medium = LED_RUN_SPEED_MEDIUM,
            Fast = LED_RUN_SPEED_FAST,
            None = LED_RUN_SPEED_SLOW,
            Lightningly = LED_RUN_SPEED_MEDIUM,
            Flashly = LED_RUN_SPEED_FAST,
            High = LED_RUN_SPEED_FAST,
            Low = LED_RUN_SPEED_SLOW,
        }

        /// <summary>
        /// Packed at index 22 of the effect bytes.
        /// </summary>
        public enum RaindropFrequencyValue
        {
            RAINDROP_FREQUENCY_VALUE_SLOW = 0,
            RAINDROP_FREQUENCY_VALUE_MEDIUM = 1,
            RAINDROP_FREQUENCY_VALUE_FAST = 2,
        }

        /// <summary>
        /// Foreground 0, Background 1, ForegroundLeave 2, BackgroundLeave 3; NONE is -1, outside
        /// that range.
        /// </summary>
        public enum iHover
        {
            Foreground = 0,
            Background,
            ForegroundLeave,
            BackgroundLeave,
            NONE = -1
        }

    }

    public class McuCommonConverter
    {
        /// <summary>
        /// Throws KeyNotFoundException for any effect that is not one of the four mapped keys.
        /// </summary>
        public static Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType ConvertAnimationEffect(IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect effect)
        {
            return _animationEffectMapping[effect];
        }

        /// <summary>
        /// Ripples and Contour both map to LightingEffectType.Ripples, so this returns whichever of
        /// them the dictionary enumerates first; SingleOrDefault would throw on the two matches. An
        /// unmapped type gives the default CommonAnimationEffect value.
        /// </summary>
        public static IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect ConvertAnimationEffect(Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType effect)
        {
            return _animationEffectMapping.FirstOrDefault(x => x.Value == effect).Key;
        }

        /// <summary>
        /// Every name of the local LedRunSpeed resolves to one of the three keys, so only a value
        /// cast from outside 0 to 2 throws KeyNotFoundException.
        /// </summary>
        public static Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed ConvertAnimationSpeed(KeyboardLightingConsts.LedRunSpeed speed)
        {
            return _animationSpeedMapping[speed];
        }

        /// <summary>
        /// A device speed with no entry returns the default pair's Key, LED_RUN_SPEED_SLOW (0),
        /// which cannot be told apart from a real slow speed.
        /// </summary>
        public static KeyboardLightingConsts.LedRunSpeed ConvertAnimationSpeed(Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed speed)
        {
            return _animationSpeedMapping.SingleOrDefault(x => x.Value == speed).Key;
        }

        /// <summary>
        /// All eight directions are keys, so only a value cast from outside 0 to 7 throws.
        /// </summary>
        public static Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions ConvertWaveDirection(KeyboardLightingConsts.Directions direction)
        {
            return _waveDirectionMapping[direction];
        }

        /// <summary>
        /// An unmatched device direction falls back to DIRECTION_OUTWARD, the enum's 0 value.
        /// </summary>
        public static KeyboardLightingConsts.Directions ConvertWaveDirection(Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions direction)
        {
            return _waveDirectionMapping.SingleOrDefault(x => x.Value == direction).Key;
        }

        private static Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType> _animationEffectMapping =
            new Dictionary<IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType>
            {
                {IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect.Raindrops, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType.Raindrops},
                {IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect.Ripples, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType.Ripples},
                {IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect.Contour, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType.Ripples},
                {IXVEVO.Omen.Core.Model.DataStructure.Enums.CommonAnimationEffect.Wave, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.LightingEffectType.Wave},
            };

        private static Dictionary<KeyboardLightingConsts.LedRunSpeed, Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed> _animationSpeedMapping =
            new Dictionary<KeyboardLightingConsts.LedRunSpeed, Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed>
            {
                {KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_SLOW, Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed.LED_RUN_SPEED_SLOW},
                {KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_MEDIUM, Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed.LED_RUN_SPEED_MEDIUM},
                {KeyboardLightingConsts.LedRunSpeed.LED_RUN_SPEED_FAST, Ixvevo.Bridge.Client.SDKs.McuSDK2.Keyboard.Enum.LedRunSpeed.LED_RUN_SPEED_FAST}
            };

        private static Dictionary<KeyboardLightingConsts.Directions, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions> _waveDirectionMapping =
            new Dictionary<KeyboardLightingConsts.Directions, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions>
            {
                {KeyboardLightingConsts.Directions.DIRECTION_OUTWARD, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_OUTWARD},
                {KeyboardLightingConsts.Directions.DIRECTION_INWARD, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_INWARD},
                {KeyboardLightingConsts.Directions.DIRECTION_RIGHT_TO_LEFT, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_RIGHT_TO_LEFT},
                {KeyboardLightingConsts.Directions.DIRECTION_LEFT_TO_RIGHT, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_LEFT_TO_RIGHT},
                {KeyboardLightingConsts.Directions.DIRECTION_UP, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_UP},
                {KeyboardLightingConsts.Directions.DIRECTION_DOWN, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_DOWN},
                {KeyboardLightingConsts.Directions.DIRECTION_CLOCKWISE, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_CLOCKWISE},
                {KeyboardLightingConsts.Directions.DIRECTION_COUNTER_CLOCKWISE, Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums.Lighting.Directions.DIRECTION_COUNTER_CLOCKWISE},
            };
    }
}
