/*
 * Gathers the mouse-pad lighting module's fixed values: registry names, layout sizes for the
 * colour-picker borders and canvases, image resource paths, factory defaults for each lighting
 * mode, the zone and effect lists, and the outline geometry drawn for the pad zone. The three
 * factory settings objects are built once as static readonly instances and shared through
 * FactorySettings, keyed by LightingMode. The animation defaults hold four effect entries whose
 * Effect numbers are later turned into device effect codes by DeviceLightingHelper. These defaults
 * are single shared instances, so callers that edit one should work on a Clone rather than the
 * instance itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMousePadLightingModule.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryLighting;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.AccessoryMousePadLightingModule.Models
{
    /// <summary>
    /// Not static, but it has no instance members; every member is a const or a static readonly
    /// field.
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// Registry key path; the Reg* names below name values beneath it, one per stored settings
        /// object.
        /// </summary>
        public const string RegPath = @"SOFTWARE\IXVEVO\OMEN Ally\AccMousePadLighting";
        public const string RegName = "AccMousePadLighting";

        public const string RegMainSettings = "MainSettings";
        public const string RegBackupLightingMode = "BackupLightingMode";
        public const string RegStaticLightingSettings = "StaticLightingSettings";
        public const string RegAnimationLightingSettings = "AnimationLightingSettings";
        /// <summary>
        /// Color1 is opaque pure red in #AARRGGBB form; it is the static default and the first
        /// colour of the animation defaults.
        /// </summary>
        const string Color1 = "#FFFF0000";
        const string Color2 = "#FFFFA338";

        public const double StaticBasicBorderHeight = 26.0;
        /// <summary>
        /// The expression evaluates to 64 at compile time, and StaticAdvancedBorderHeight below
        /// evaluates to 10.
        /// </summary>
        public const double StaticAdvancedBorderWidth = 51.0+13;
        public const double StaticAdvancedBorderHeight = 8.0+2;

        public const double AnimationBasicBorderHeight = 3.0;
        public const double AnimationAdvancedBorderWidth = 48.0;
        public const double AnimationAdvancedBorderHeight = 8.0;

        /// <summary>
        /// The V2 variants sit beside the plain values, for example 743 against 601 and 208 against
        /// 99; the choice between them is made by the layout code that reads them.
        /// </summary>
        public const double OtherCanvasLeft = 601;
        public const double OtherCanvasLeftV2 = 743;
        public const double SeparatorTopMargin = 5.0;
        public const double SeparatorHeight = 99.0;
        public const double SeparatorHeightV2 = 208.0;
        public const double SeparatorRightMargin = 16.0;
        public const double OtherRightMargin = 28.0;

        /// <summary>
        /// Pack URIs into this assembly's Assets folder, checked and unchecked images for each
        /// rotation direction.
        /// </summary>
        public const string ClockwiseCheckedImage = "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/clockwise_checked.png";
        public const string ClockwiseUncheckedImage = "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/clockwise_unchecked.png";
        public const string CounterClockwiseCheckedImage = "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/counter-clockwise_checked.png";
        public const string CounterClockwiseUncheckedImage = "/IXVEVO.Omen.AccessoryMousePadLightingModule;component/Assets/counter-clockwise_unchecked.png";

        /// <summary>
        /// Shared group name, so the Basic and Advanced buttons carrying it exclude each other the
        /// way radio buttons do.
        /// </summary>
        public const string BasicAdvancedButtonGroupName = "MousePadColorPickerBasicAdvancedGroup";

        /// <summary>
        /// Being a const, its value is compiled into every caller; changing it needs those callers
        /// rebuilt.
        /// </summary>
        public const bool SupportWave = true;

        /// <summary>
        /// Brightness starts at High, which ConvertBrightness sends to the pad as 3, so a fresh
        /// install shows the Animation mode at full brightness.
        /// </summary>
        public static readonly MainSettings MainFactorySettings = new MainSettings
        {
            Mode = LightingMode.Animation,
            Brightness = BrightnessLevel.High
        };

        /// <summary>
        /// Parsing Color1 and then calling ToString stores the colour in the #AARRGGBB form that
        /// Color produces, which DeviceLightingHelper later parses back with ColorConverter.
        /// </summary>
        public static readonly StaticLightingSettings StaticLightingFactorySettings = new StaticLightingSettings
        {
            ARGB = ((Color)ColorConverter.ConvertFromString(Color1)).ToString()
        };

        /// <summary>
        /// Index 0 is selected on a fresh install. The four entries follow the order of
        /// AnimationEffectList, so Effect 3 lines up with Wave, and it is the only entry given a
        /// Direction.
        /// </summary>
        public static readonly AnimationLightingSettings AnimationLightingFactorySettings = new AnimationLightingSettings
        {
            CurrentEffectIndex = 0,
            EffectInfos = new List<KBLightingAniEffectInfo>
            {
                new KBLightingAniEffectInfo
                {
                    // Effect is an index, not a device code. DeviceLightingHelper.ConvertEffect
                    // maps 0 to 4, 1 to 2, 2 to 3 and 3 to 5. All four entries use the Themes
                    // scheme, so their ColorArray is not sent to the device until the scheme is
                    // switched to Custom.
                    Effect = 0,
                    Scheme = KeyboardLightingConsts.KbColorScheme.Themes,
                    Themes = KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW,
                    ColorArray = new List<SolidColorBrush>
                    {
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color1)),
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color2))
                    },
                    Speed = KeyboardLightingConsts.LedRunSpeed.Medium
                },
                new KBLightingAniEffectInfo
                {
                    Effect = 1,
                    Scheme = KeyboardLightingConsts.KbColorScheme.Themes,
                    Themes = KeyboardLightingConsts.KbThemes.Volcano,
                    ColorArray = new List<SolidColorBrush>
                    {
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color1))
                    },
                    Speed = KeyboardLightingConsts.LedRunSpeed.Medium
                },
                new KBLightingAniEffectInfo
                {
                    Effect = 2,
                    Scheme = KeyboardLightingConsts.KbColorScheme.Themes,
                    Themes = KeyboardLightingConsts.KbThemes.Volcano,
                    ColorArray = new List<SolidColorBrush>
                    {
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color1))
                    },
                    Speed = KeyboardLightingConsts.LedRunSpeed.Medium
                },
                new KBLightingAniEffectInfo
                {
                    Effect = 3,
                    Scheme = KeyboardLightingConsts.KbColorScheme.Themes,
                    Themes = KeyboardLightingConsts.KbThemes.SHOW_MODE_PRESET_RAINBOW,
                    ColorArray = new List<SolidColorBrush>
                    {
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color1)),
                        new SolidColorBrush((Color)ColorConverter.ConvertFromString(Color2))
                    },
                    Speed = KeyboardLightingConsts.LedRunSpeed.Medium,
                    Direction = KeyboardLightingConsts.Directions.DIRECTION_CLOCKWISE
                }
            }
        };

        /// <summary>
        /// Values are typed object, so a reader must cast by key. MainSettings sits under
        /// LightingMode.None, and there is no entry for any other mode.
        /// </summary>
        public static readonly Dictionary<LightingMode, object> FactorySettings = new Dictionary<LightingMode, object>
        {
            { LightingMode.None, MainFactorySettings },
            { LightingMode.Static, StaticLightingFactorySettings },
            { LightingMode.Animation, AnimationLightingFactorySettings }
        };

        /// <summary>
        /// Two zones, Logo then Pad. DeviceLightingHelper sends a zone to the pad as its raw enum
        /// value.
        /// </summary>
        public static readonly LedZone[] ZoneList = new[] { LedZone.Logo, LedZone.Pad };
        /// <summary>
        /// The position in this array is the effect index stored in KBLightingAniEffectInfo.Effect,
        /// so reordering it changes which device effect each entry maps to.
        /// </summary>
        public static readonly AnimationEffectType[] AnimationEffectList = new[]
            { AnimationEffectType.ColorLoop, AnimationEffectType.Breathing, AnimationEffectType.Blinking, AnimationEffectType.Wave };
        /// <summary>
        /// Logo outline stroke is 1 unit wide, against 2 for the pad polylines.
        /// </summary>
        public const int LightingZoneLogoStrokeThickness = 1;
        /// <summary>
        /// 53 separate segments, each starting where the previous one ends. Together they run from
        /// (25,73) down the left edge at x=11, along the bottom at y=293 and up the right edge at
        /// x=288 to (274,73), leaving the top open between x=25 and x=274. Corner segments carry an
        /// extra point to bevel the turn, and most straight pieces step 13 units.
        /// </summary>
        public static readonly PointCollection[] LightingZonePadPolylines53 = {
            new PointCollection { new Point(25, 73), new Point(13, 85) },
            new PointCollection { new Point(13, 85), new Point(11, 87), new Point(11, 98) },
            new PointCollection { new Point(11, 98), new Point(11, 111) },
            new PointCollection { new Point(11, 111), new Point(11, 124) },
            new PointCollection { new Point(11, 124), new Point(11, 137) },
            new PointCollection { new Point(11, 137), new Point(11, 150) },
            new PointCollection { new Point(11, 150), new Point(11, 163) },
            new PointCollection { new Point(11, 163), new Point(11, 177) },
            new PointCollection { new Point(11, 177), new Point(11, 190) },
            new PointCollection { new Point(11, 190), new Point(11, 203) },
            new PointCollection { new Point(11, 203), new Point(11, 216) },
            new PointCollection { new Point(11, 216), new Point(11, 229) },
            new PointCollection { new Point(11, 229), new Point(11, 242) },
            new PointCollection { new Point(11, 242), new Point(11, 255) },
            new PointCollection { new Point(11, 255), new Point(11, 268) },
            new PointCollection { new Point(11, 268), new Point(11, 279), new Point(13, 281) },
            new PointCollection { new Point(13, 281), new Point(25, 293), new Point(26, 293) },
            new PointCollection { new Point(26, 293), new Point(39, 293) },
            new PointCollection { new Point(39, 293), new Point(52, 293) },
            new PointCollection { new Point(52, 293), new Point(65, 293) },
            new PointCollection { new Point(65, 293), new Point(78, 293) },
            new PointCollection { new Point(78, 293), new Point(91, 293) },
            new PointCollection { new Point(91, 293), new Point(104, 293) },
            new PointCollection { new Point(104, 293), new Point(117, 293) },
            new PointCollection { new Point(117, 293), new Point(130, 293) },
            new PointCollection { new Point(130, 293), new Point(143, 293) },
            new PointCollection { new Point(143, 293), new Point(156, 293) },
            new PointCollection { new Point(156, 293), new Point(169, 293) },
            new PointCollection { new Point(169, 293), new Point(182, 293) },
            new PointCollection { new Point(182, 293), new Point(195, 293) },
            new PointCollection { new Point(195, 293), new Point(208, 293) },
            new PointCollection { new Point(208, 293), new Point(221, 293) },
            new PointCollection { new Point(221, 293), new Point(234, 293) },
            new PointCollection { new Point(234, 293), new Point(247, 293) },
            new PointCollection { new Point(247, 293), new Point(260, 293) },
            new PointCollection { new Point(260, 293), new Point(273, 293) },
            new PointCollection { new Point(273, 293), new Point(274, 293), new Point(286, 281) },
            new PointCollection { new Point(286, 281), new Point(288, 279), new Point(288, 268) },
            new PointCollection { new Point(288, 268), new Point(288, 255) },
            new PointCollection { new Point(288, 255), new Point(288, 242) },
            new PointCollection { new Point(288, 242), new Point(288, 229) },
            new PointCollection { new Point(288, 229), new Point(288, 216) },
            new PointCollection { new Point(288, 216), new Point(288, 203) },
            new PointCollection { new Point(288, 203), new Point(288, 190) },
            new PointCollection { new Point(288, 190), new Point(288, 177) },
            new PointCollection { new Point(288, 177), new Point(288, 164) },
            new PointCollection { new Point(288, 164), new Point(288, 151) },
            new PointCollection { new Point(288, 151), new Point(288, 138) },
            new PointCollection { new Point(288, 138), new Point(288, 125) },
            new PointCollection { new Point(288, 125), new Point(288, 112) },
            new PointCollection { new Point(288, 112), new Point(288, 99) },
            new PointCollection { new Point(288, 99), new Point(288, 87), new Point(287, 86) },
            new PointCollection { new Point(287, 86), new Point(274, 73) }
        };
        /// <summary>
        /// Stroke width for each of the 53 pad segments.
        /// </summary>
        public const int LightingZonePadStrokeThickness = 2;
        /// <summary>
        /// Channel positions 0, 1 and 2 for red, green and blue.
        /// </summary>
        public const int Red = 0;
        public const int Green = 1;
        public const int Blue = 2;
    }
}
