using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Models
{
    /// <summary>
    /// The Accessory keyboard lighting related constant variables
    /// </summary>
    public class AccessoryKeyboardLightingConsts
    {
        /// <summary>
        /// The melrodex PID
        /// </summary>
        public const int MelrodexPid = 0x1F41;

        /// <summary>
        /// The melrodex VID
        /// </summary>
        public const int MelrodexVid = 0x03F0;

        /// <summary>
        /// Written in lower case, so a case-sensitive comparison only matches text in the same
        /// case.
        /// </summary>
        public const string MelrodexCompareString = "mi_02";

        /// <summary>
        /// The total effect count
        /// </summary>
        public const int EffectCount = 8;

        /// <summary>
        /// The preview image path
        /// </summary>
        public const string PreviewImgPath = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Preview/keyboard-preview.png";

        /// <summary>
        /// The preview gif path
        /// </summary>
        public const string PreviewGifPath = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/Preview/pre_{0}.gif";
        /// <summary>
        /// The background image image mode position
        /// </summary>
        public static readonly Point KBLightingBlankImgPosition = new Point(272, 115);
        /// <summary>
        /// The black brush
        /// </summary>
        public static readonly SolidColorBrush NoColorHWBrush = Brushes.Black;
        /// <summary>
        /// The no color background color brush
        /// </summary>
        public static readonly SolidColorBrush NoColorBackgroundBrush = System.Windows.Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;

        /// <summary>
        /// The label slider space height animation mode
        /// </summary>
        public const double LabelSliderSpaceHeightAnimationMode = 3;
        /// <summary>
        /// The hue bright space width
        /// </summary>
        public const double HueBrightSpaceWidth = 48;
        /// <summary>
        /// The label slider space height static mode
        /// </summary>
        public const double LabelSliderSpaceHeightStaticMode = 21;
        /// <summary>
        /// The hue bright space width static mode
        /// </summary>
        public const double HueBrightSpaceWidthStaticMode = 48;
        /// <summary>
        /// The keyboard custom layout json file
        /// </summary>
        public const string KeyboardCustomLayoutJsonFile = "IXVEVO.Omen.AccessoryKeyboardLightingModule.JSON.KBKeys{0}Data.json";
        /// <summary>
        /// The keyboard global layout json file
        /// </summary>
        public const string KeyboardGlobalLayoutJsonFile = "IXVEVO.Omen.AccessoryKeyboardLightingModule.JSON.KBKeysGlobalData.json";
        /// <summary>
        /// The mouse event mouse down
        /// </summary>
        public const string Mouse_Evnet_Down = "MouseLeftButtonDown";
        /// <summary>
        /// The mouse event mouse down
        /// </summary>
        public const string Mouse_Evnet_Preview_Down = "PreviewMouseLeftButtonDown";
        /// <summary>
        /// The mouse event mouse up
        /// </summary>
        public const string Mouse_Evnet_Up = "MouseLeftButtonUp";
        /// <summary>
        /// The mouse event mouse move
        /// </summary>
        public const string Mouse_Evnet_Move = "MouseMove";
        /// <summary>
        /// The keyboard tutorial mode control name
        /// </summary>
        public const string TutorialModeControlName = "KBTutorialControl";

        /// <summary>
        /// The default zone panel height
        /// </summary>
        public const int DefaultZonePanelHeight = 104;
        /// <summary>
        /// The multi zone panel height
        /// </summary>
        public const int MultiZonePanelHeight = 272;
        /// <summary>
        /// The off mode image path
        /// </summary>
        public const string OffImgPath = "pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModule;component/Assets/keyboard-off.png";
        /// <summary>
        /// The key omen root path
        /// </summary>
        public const string KeyOmenRootPath = @"SOFTWARE\IXVEVO\OMEN Ally";
        /// <summary>
        /// The key accessory keyboard root path
        /// </summary>
        public const string KeyAccKbRootName = "AccKbLighting";
        /// <summary>
        /// The key keyboard lighting mode
        /// </summary>
        public const string KeyKbModeName = "KbLightingMode";
        /// <summary>
        /// The key command
        /// </summary>
        public const string KeyCommandName = "Command";
        /// <summary>
        /// The key animation mode name
        /// </summary>
        public const string KeyAniMode = "AniEffect";
        /// <summary>
        /// The key static mode name
        /// </summary>
        public const string KeyStaticMode = "StaticTemplate";
        /// <summary>
        /// The key keyname.(Multizone key color)
        /// </summary>
        public const string KeyKeyName = "Key";
        /// <summary>
        /// The key KB zone0 name
        /// </summary>
        public const string KeyKBZone0Name = "zone0";
        /// <summary>
        /// The key KB zone1 name
        /// </summary>
        public const string KeyKBZone1Name = "zone1";
        /// <summary>
        /// The key name.(Multizone zone name)
        /// </summary>
        public const string KeyKBZoneName = "zoneName";
        /// <summary>
        /// The key zone color name
        /// </summary>
        public const string KeyKBZoneColor = "zoneColor";
        /// <summary>
        /// The key finish tutorial
        /// </summary>
        public const string KeyFinishTutorial = "FinishTutorial";

        /// <summary>
        /// The key last animation command
        /// </summary>
        public const string KeyLastAniCommand = "LastAniCommand";
        /// <summary>
        /// The key last red command
        /// </summary>
        public const string KeyLastRedCommand = "LastRedCommand";
        /// <summary>
        /// The key last green command
        /// </summary>
        public const string KeyLastGreenCommand = "LastGreenCommand";
        /// <summary>
        /// The key last blue command
        /// </summary>
        public const string KeyLastBlueCommand = "LastBlueCommand";
        /// <summary>
        /// The keyboard static mode.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StaticMode
        {
            /// <summary>
            /// The multi zone
            /// </summary>
            Multizone,
            /// <summary>
            /// The WASD
            /// </summary>
            WASD,
            /// <summary>
            /// The FPS
            /// </summary>
            FPS,
            /// <summary>
            /// The MOBA
            /// </summary>
            MOBA,
            /// <summary>
            /// The MMO
            /// </summary>
            MMO,
            /// <summary>
            /// The preset1 to preset5
            /// </summary>
            P1P5
        }

        /// <summary>
        /// keyboard language
        /// </summary>
        public enum KeyboardLang : byte
        {
            /// <summary>
            /// The global
            /// </summary>
            Global = 0,
            /// <summary>
            /// The latin america
            /// </summary>
            LatinAmerica,
            /// <summary>
            /// The brazilian portuguese
            /// </summary>
            BrazilianPortuguese,
            /// <summary>
            /// The us international
            /// </summary>
            UsInternational,
            /// <summary>
            /// The german
            /// </summary>
            German,
            /// <summary>
            /// The spanish
            /// </summary>
            Spanish,
            /// <summary>
            /// The french
            /// </summary>
            French,
            /// <summary>
            /// The hebrew
            /// </summary>
            Hebrew,
            /// <summary>
            /// The uk english
            /// </summary>
            UkEnglish,
            /// <summary>
            /// The arabic
            /// </summary>
            Arabic,
            /// <summary>
            /// The italian
            /// </summary>
            Italian,
            /// <summary>
            /// The russian
            /// </summary>
            Russian,
            /// <summary>
            /// The nordic
            /// </summary>
            Nordic,
            /// <summary>
            /// The swiss
            /// </summary>
            Swiss,
            /// <summary>
            /// The portuguese
            /// </summary>
            Portuguese
        }

        /// <summary>
        /// Keyboard lighting animation effect.
        /// </summary>
        public enum KbLightingEffect : byte
        {
            /// <summary>
            /// lighting effect static shuffle
            /// </summary>
            LIGHTING_EFFECT_STATIC_SHUFFLE = 1,
            /// <summary>
            /// lighting effect sparkle
            /// </summary>
            LIGHTING_EFFECT_SPARKLE = 2,
            /// <summary>
            /// lighting effect breathing
            /// </summary>
            LIGHTING_EFFECT_BREATHING = 3,
            /// <summary>
            /// lighting effect ghosting
            /// </summary>
            LIGHTING_EFFECT_GHOSTING = 4,
            /// <summary>
            /// lighting effect ripple
            /// </summary>
            LIGHTING_EFFECT_RIPPLE = 5,
            /// <summary>
            /// lighting effect wave
            /// </summary>
            LIGHTING_EFFECT_WAVE = 6,
            /// <summary>
            /// lighting effect line streak
            /// </summary>
            LIGHTING_EFFECT_LINE_STREAK = 7,
            /// <summary>
            /// lighting effect raindrop
            /// </summary>
            LIGHTING_EFFECT_RAINDROP = 8,
        }
        /// <summary>
        /// Keyboard UI Mode
        /// </summary>
        public enum KeyboardMode
        {
            /// <summary>
            /// The animation
            /// </summary>
            Animation,
            /// <summary>
            /// The static
            /// </summary>
            Static,
            /// <summary>
            /// The off
            /// </summary>
            Off
        }

        /// <summary>
        /// Mouse Event
        /// </summary>
        public enum MouseEventType
        {
            /// <summary>
            /// The unknown
            /// </summary>
            Unknown,
            /// <summary>
            /// The mouse down
            /// </summary>
            MouseDown,
            /// <summary>
            /// The mouse up
            /// </summary>
            MouseUp,
            /// <summary>
            /// The mouse move
            /// </summary>
            MouseMove
        }

        /// <summary>
        /// The command button action
        /// </summary>
        public enum ButtonAction
        {
            /// <summary>
            /// The add
            /// </summary>
            Add,
            /// <summary>
            /// The delete
            /// </summary>
            Delete,
            /// <summary>
            /// The select
            /// </summary>
            Select
        }

        /// <summary>
        /// Keyboard Color Tab Picker
        /// </summary>
        public enum ColorPicker
        {
            /// <summary>
            /// The basic
            /// </summary>
            Basic,
            /// <summary>
            /// The advanced
            /// </summary>
            Advanced
        }

        /// <summary>
        /// Struct for Keyboard Basic Layout Data
        /// </summary>
        public struct KBDefaultData
        {
            /// <summary>
            /// The keys basic information
            /// </summary>
            public List<string[]> KeysBasicInfo;
        }
        /// <summary>
        /// Keyboard Tutorial Status
        /// </summary>
        public enum TutorialStatus
        {
            /// <summary>
            /// The show UI
            /// </summary>
            ShowUI,
            /// <summary>
            /// The show tip
            /// </summary>
            ShowTip
        }
    }
}
