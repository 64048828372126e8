/*
 * Supplies what a keyboard lighting screen reads for one accessory: a storage model and a device
 * helper built from Type, asset paths under a pack URI that includes Type's name, layout offsets,
 * localized title tables for static templates and animation effects, stroke styling for a keyboard
 * view model, and a shared table of key outlines. Storage, Hid and the table-valued properties are
 * built on first read and cached in fields. Anything they derive from Type or AssetFolder is
 * therefore fixed at that moment. Nearly every member is virtual, and in this base class Type,
 * ControlName, GaModuleName, AnimationEffectShortcutList and KeyboardLayout return only their
 * defaults.
 */
using IXVEVO.Omen.Core.Model.DataStructure.Enums;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    /// <summary>
    /// Derived classes can reach the protected caches directly. The properties return a cache
    /// whenever it is non-null, so setting one of them before the matching property is first read
    /// replaces the built-in table.
    /// </summary>
    public class AccessoryKeyboardLightingV3ControlModel : IAccessoryKeyboardLightingV3ControlModel
    {
        /// <summary>
        /// Backing field for Storage; it stays null until Storage is first read.
        /// </summary>
        private ISingleColorStorageModel _storage;
        /// <summary>
        /// Backing field for Hid; it stays null until Hid is first read.
        /// </summary>
        private IDeviceLightingHelper _hid;
        /// <summary>
        /// Caches filled by the table properties below on first read and returned unchanged after
        /// that.
        /// </summary>
        protected Dictionary<CommonStaticTemplate, string> _staticTemplateTitleList;
        protected Dictionary<CommonAnimationEffect, string> _animationEffectTitleList;
        protected Dictionary<CommonAnimationEffect, string> _animationEffectShortcutList;
        protected KeyboardKeyMenuItem[] _keyboardLayout;
        protected List<KeyboardKeyMenuItem> _commonKeyboardLayout;

        /// <summary>
        /// Get-only auto property with no initializer, so the base class returns the enum's default
        /// value. Storage, Hid, AssetFolder and every path built from AssetFolder depend on it, so
        /// an override must return its final value before any of them is read.
        /// </summary>
        public virtual AccessoryEnums.AccessoryType Type { get; }
        /// <summary>
        /// Get-only with no initializer, so the base class returns null here and in GaModuleName.
        /// </summary>
        public virtual string ControlName { get; }
        public virtual string GaModuleName { get; }
        /// <summary>
        /// Preview is reported as unsupported unless a derived class overrides this.
        /// </summary>
        public virtual bool SupportLightingPreview => false;

        public ISingleColorStorageModel Storage
        {
            get
            {
                // Built on the first read and reused after that. The cached instance is the one
                // constructed with the Type value seen on that first read.
                if (_storage == null)
                {
                    _storage = new SingleColorStorageModel(Type);
                }
                return _storage;
            }
        }

        public IDeviceLightingHelper Hid
        {
            get
            {
                if (_hid == null)
                {
                    // Same lazy pattern as Storage. Type is passed in once, and later reads return
                    // this same helper.
                    _hid = new DeviceLightingHelper(Type);
                }
                return _hid;
            }
        }

        /// <summary>
        /// Recomputed on every read, so it follows Type. The enum's name becomes the last folder
        /// segment, and the trailing slash lets callers append a file name directly, as
        /// keyboard_blank.png and the key icons do.
        /// </summary>
        public string AssetFolder => $"pack://application:,,,/IXVEVO.Omen.AccessoryKeyboardLightingModuleV3;component/Assets/{Type}/";

        /// <summary>
        /// Default placement of the keyboard in static mode. Derived classes may override these
        /// offsets, as they may OffKeyboardLeft and OffKeyboardTop.
        /// </summary>
        public virtual double StaticKeyboardLeft => 0;

        public virtual double StaticKeyboardTop => 128;

        /// <summary>
        /// Built once from resource strings, so the titles keep the text resolved on first access.
        /// M1M5 is shown with the Text_P1P5 string.
        /// </summary>
        public virtual Dictionary<CommonStaticTemplate, string> StaticTemplateTitleList => _staticTemplateTitleList ?? (_staticTemplateTitleList = new Dictionary<CommonStaticTemplate, string>
        {
            { CommonStaticTemplate.ALL, Resources.Text_ALL },
            { CommonStaticTemplate.WASD, Resources.Text_WASD },
            { CommonStaticTemplate.FPS, Resources.Text_FPS },
            { CommonStaticTemplate.MOBA, Resources.Text_MOBA },
            { CommonStaticTemplate.MMO, Resources.Text_MMO },
            { CommonStaticTemplate.M1M5, Resources.Text_P1P5 }
        });

        /// <summary>
        /// Cached the same way as the static titles. It holds only four effects, so using the
        /// indexer with any other CommonAnimationEffect throws KeyNotFoundException.
        /// </summary>
        public virtual Dictionary<CommonAnimationEffect, string> AnimationEffectTitleList => _animationEffectTitleList ?? (_animationEffectTitleList = new Dictionary<CommonAnimationEffect, string>
        {
            { CommonAnimationEffect.Breathing, Resources.Text_Breathing },
            { CommonAnimationEffect.RightWave, Resources.Text_RightWave },
            { CommonAnimationEffect.LeftWave, Resources.Text_LeftWave },
            { CommonAnimationEffect.Ripple, Resources.Text_Ripple }
        });

        /// <summary>
        /// Returns null in the base class, since this auto property has neither an initializer nor
        /// a setter.
        /// </summary>
        public virtual Dictionary<CommonAnimationEffect, string> AnimationEffectShortcutList { get; }

        /// <summary>
        /// The doubled braces in the interpolated string produce a literal {0}. The result, such as
        /// .../Assets/&lt;Type&gt;/preview{0}.gif, stays a composite format string with one
        /// placeholder.
        /// </summary>
        public virtual string PreviewGifPath => $"{AssetFolder}preview{{0}}.gif";

        public virtual double OffKeyboardLeft => 0;
        public virtual double OffKeyboardTop => 90;
        /// <summary>
        /// Overwrites the shared look of the given view model: the background image from this
        /// type's asset folder, corner roundness 4, and stroke colour and thickness for the normal,
        /// hover and checked states. Each call creates new brushes rather than reusing earlier
        /// ones.
        /// </summary>
        public virtual void SetKeyboardCommonProperties(KeyboardControlViewModel keyboard)
        {
            // Resolves through AssetFolder, so the image comes from the folder named after the
            // current Type.
            keyboard.KeyboardImage = $"{AssetFolder}keyboard_blank.png";
            keyboard.StdKeyArcRoundness = 4;
            // ColorConverter.ConvertFromString returns object, hence the cast to Color. The three
            // hex strings give grey for normal keys, light grey on hover and white when checked.
            keyboard.StdKeyStroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#757575"));
            keyboard.StdKeyStrokeHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"));
            keyboard.StdKeyStrokeChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            // Normal and hover keys draw a stroke of thickness 1, and checked keys draw one of
            // thickness 2.
            keyboard.StdKeyStrokeThickness = 1;
            keyboard.StdKeyStrokeThicknessHover = 1;
            keyboard.StdKeyStrokeThicknessChecked = 2;
        }

        /// <summary>
        /// Returns null in the base class, since this auto property has neither an initializer nor
        /// a setter.
        /// </summary>
        public virtual KeyboardKeyMenuItem[] KeyboardLayout { get; }

        /// <summary>
        /// Lazily built list of keys. Each entry holds a label, an identifier string and a polygon
        /// of four corners written as x1,y1 x1,y2 x2,y2 x2,y1. ESC's 15,33 to 40,58 is a 25-by-25
        /// square, keys in a group mostly sit 29 apart, and rows start at y 33, 64, 93, 122, 151
        /// and 180. NUM + (93 to 147) and NUM ENTER (151 to 205) span two rows. Entries with extra
        /// null, x, y and image arguments add an icon at that point, such as W's at 88,94.
        /// AssetFolder is read only once, when the list is built.
        /// </summary>
        public virtual List<KeyboardKeyMenuItem> CommonKeyboardLayout => _commonKeyboardLayout ?? (_commonKeyboardLayout = new List<KeyboardKeyMenuItem>
            {
                new KeyboardKeyMenuItem("ESC", "110", "15,33 15,58 40,58 40,33"),
                new KeyboardKeyMenuItem("F1", "112", "63,33 63,58 88,58 88,33"),
                new KeyboardKeyMenuItem("F2", "113", "92,33 92,58 117,58 117,33"),
                new KeyboardKeyMenuItem("F3", "114", "121,33 121,58 146,58 146,33"),
                new KeyboardKeyMenuItem("F4", "115", "150,33 150,58 175,58 175,33"),

                new KeyboardKeyMenuItem("F5", "116", "199,33 199,58 224,58 224,33"),
                new KeyboardKeyMenuItem("F6", "117", "227,33 227,58 252,58 252,33"),
                new KeyboardKeyMenuItem("F7", "118", "256,33 256,58 281,58 281,33"),
                new KeyboardKeyMenuItem("F8", "119", "285,33 285,58 310,58 310,33"),

                new KeyboardKeyMenuItem("F9", "120", "333,33 333,58 358,58 358,33"),
                new KeyboardKeyMenuItem("F10", "121", "362,33 362,58 387,58 387,33"),
                new KeyboardKeyMenuItem("F11", "122", "391,33 391,58 416,58 416,33"),
                new KeyboardKeyMenuItem("F12", "123", "420,33 420,58 445,58 445,33"),

                new KeyboardKeyMenuItem("PRT SC", "125", "457,33 457,58 482,58 482,33"),
                new KeyboardKeyMenuItem("OMEN", "126", "486,33 486,58 511,58 511,33", null, 492, 39, AssetFolder + "key_omen.png"),
                new KeyboardKeyMenuItem("PAUSE", "127", "515,33 515,58 540,58 540,33"),
                new KeyboardKeyMenuItem("`~", "1", "15,64 15,89 40,89 40,64"),
                new KeyboardKeyMenuItem("1!", "2", "44,64 44,89 69,89 69,64"),
                new KeyboardKeyMenuItem("2@", "3", "73,64 73,89 98,89 98,64"),
                new KeyboardKeyMenuItem("3#", "4", "102,64 102,89 127,89 127,64"),
                new KeyboardKeyMenuItem("4$", "5", "131,64 131,89 156,89 156,64"),
                new KeyboardKeyMenuItem("5%", "6", "160,64 160,89 185,89 185,64"),
                new KeyboardKeyMenuItem("6^", "7", "189,64 189,89 214,89 214,64"),
                new KeyboardKeyMenuItem("7&", "8", "218,64 218,89 243,89 243,64"),
                new KeyboardKeyMenuItem("8*", "9", "247,64 247,89 272,89 272,64"),
                new KeyboardKeyMenuItem("9(", "10", "276,64 276,89 301,89 301,64"),
                new KeyboardKeyMenuItem("0)", "11", "305,64 305,89 330,89 330,64"),
                new KeyboardKeyMenuItem("-_", "12", "334,64 334,89 359,89 359,64"),
                new KeyboardKeyMenuItem("=+", "13", "363,64 363,89 388,89 388,64"),
                new KeyboardKeyMenuItem("BACKSPACE", "15", "392,64 392,89 445,89 445,64"),
                new KeyboardKeyMenuItem("INSERT", "75", "457,64 457,89 482,89 482,64"),
                new KeyboardKeyMenuItem("HOME", "80", "486,64 486,89 511,89 511,64"),
                new KeyboardKeyMenuItem("PG UP", "85", "515,64 515,89 540,89 540,64"),
                new KeyboardKeyMenuItem("NUM LOCK", "90", "552,64 552,89 577,89 577,64"),
                new KeyboardKeyMenuItem("NUM /", "95", "581,64 581,89 606,89 606,64"),
                new KeyboardKeyMenuItem("NUM *", "100", "610,64 610,89 635,89 635,64"),
                new KeyboardKeyMenuItem("NUM -", "105", "639,64 639,89 664,89 664,64"),

                new KeyboardKeyMenuItem("TAB", "16", "15,93 15,118 54,118 54,93"),
                new KeyboardKeyMenuItem("Q", "17", "58,93 58,118 83,118 83,93"),
                new KeyboardKeyMenuItem("W", "18", "87,93 87,118 112,118 112,93", null, 88, 94, AssetFolder + "key_w.png"),
                new KeyboardKeyMenuItem("E", "19", "116,93 116,118 141,118 141,93"),
                new KeyboardKeyMenuItem("R", "20", "145,93 145,118 170,118 170,93"),
                new KeyboardKeyMenuItem("T", "21", "174,93 174,118 199,118 199,93"),
                new KeyboardKeyMenuItem("Y", "22", "203,93 203,118 228,118 228,93"),
                new KeyboardKeyMenuItem("U", "23", "232,93 232,118 257,118 257,93"),
                new KeyboardKeyMenuItem("I", "24", "261,93 261,118 286,118 286,93"),
                new KeyboardKeyMenuItem("O", "25", "290,93 290,118 315,118 315,93"),
                new KeyboardKeyMenuItem("P", "26", "319,93 319,118 344,118 344,93"),
                new KeyboardKeyMenuItem("[{", "27", "348,93 348,118 373,118 373,93"),
                new KeyboardKeyMenuItem("]}", "28", "377,93 377,118 402,118 402,93"),
                new KeyboardKeyMenuItem("DELETE", "76", "457,93 457,118 482,118 482,93"),
                new KeyboardKeyMenuItem("END", "81", "486,93 486,118 511,118 511,93"),
                new KeyboardKeyMenuItem("PG DN", "86", "515,93 515,118 540,118 540,93"),
                new KeyboardKeyMenuItem("NUM 7", "91", "552,93 552,118 577,118 577,93"),
                new KeyboardKeyMenuItem("NUM 8", "96", "581,93 581,118 606,118 606,93"),
                new KeyboardKeyMenuItem("NUM 9", "101", "610,93 610,118 635,118 635,93"),
                new KeyboardKeyMenuItem("NUM +", "106", "639,93 639,147 664,147 664,93"),

                new KeyboardKeyMenuItem("CAPS LOCK", "30", "15,122 15,147 61,147 61,122"),
                new KeyboardKeyMenuItem("A", "31", "65,122 65,147 90,147 90,122", null, 66, 123, AssetFolder + "key_a.png"),
                new KeyboardKeyMenuItem("S", "32", "94,122 94,147 119,147 119,122", null, 95, 123, AssetFolder + "key_s.png"),
                new KeyboardKeyMenuItem("D", "33", "123,122 123,147 148,147 148,122", null, 124, 123, AssetFolder + "key_d.png"),
                new KeyboardKeyMenuItem("F", "34", "152,122 152,147 177,147 177,122"),
                new KeyboardKeyMenuItem("G", "35", "181,122 181,147 206,147 206,122"),
                new KeyboardKeyMenuItem("H", "36", "210,122 210,147 235,147 235,122"),
                new KeyboardKeyMenuItem("J", "37", "239,122 239,147 264,147 264,122"),
                new KeyboardKeyMenuItem("K", "38", "268,122 268,147 293,147 293,122"),
                new KeyboardKeyMenuItem("L", "39", "297,122 297,147 322,147 322,122"),
                new KeyboardKeyMenuItem(";:", "40", "326,122 326,147 351,147 351,122"),
                new KeyboardKeyMenuItem("NUM 4", "92", "552,122 552,147 577,147 577,122"),
                new KeyboardKeyMenuItem("NUM 5", "97", "581,122 581,147 606,147 606,122"),
                new KeyboardKeyMenuItem("NUM 6", "102", "610,122 610,147 635,147 635,122"),

                new KeyboardKeyMenuItem("Z", "46", "80,151 80,176 105,176 105,151"),
                new KeyboardKeyMenuItem("X", "47", "109,151 109,176 134,176 134,151"),
                new KeyboardKeyMenuItem("C", "48", "138,151 138,176 163,176 163,151"),
                new KeyboardKeyMenuItem("V", "49", "167,151 167,176 192,176 192,151"),
                new KeyboardKeyMenuItem("B", "50", "196,151 196,176 221,176 221,151"),
                new KeyboardKeyMenuItem("N", "51", "225,151 225,176 250,176 250,151"),
                new KeyboardKeyMenuItem("M", "52", "254,151 254,176 279,176 279,151"),
                new KeyboardKeyMenuItem(",<", "53", "283,151 283,176 308,176 308,151"),
                new KeyboardKeyMenuItem(".>", "54", "312,151 312,176 337,176 337,151"),
                new KeyboardKeyMenuItem("/?", "55", "341,151 341,176 366,176 366,151"),
                new KeyboardKeyMenuItem("RIGHT SHIFT", "57", "370,151 370,176 445,176 445,151"),
                new KeyboardKeyMenuItem("UP", "83", "486,151 486,176 511,176 511,151", null, 495, 161, AssetFolder + "key_up.png"),
                new KeyboardKeyMenuItem("NUM 1", "93", "552,151 552,176 577,176 577,151"),
                new KeyboardKeyMenuItem("NUM 2", "98", "581,151 581,176 606,176 606,151"),
                new KeyboardKeyMenuItem("NUM 3", "103", "610,151 610,176 635,176 635,151"),
                new KeyboardKeyMenuItem("NUM ENTER", "108", "639,151 639,205 664,205 664,151"),

                new KeyboardKeyMenuItem("LEFT CTRL", "58", "15,180 15,205 54,205 54,180"),
                new KeyboardKeyMenuItem("LEFT WIN", "60", "58,180 58,205 83,205 83,180"),
                new KeyboardKeyMenuItem("LEFT ALT", "61", "87,180 87,205 119,205 119,180"),
                new KeyboardKeyMenuItem("SPACE", "63", "123,180 123,205 309,205 309,180"),
                new KeyboardKeyMenuItem("RIGHT ALT", "66", "313,180 313,205 344,205 344,180"),
                new KeyboardKeyMenuItem("FN", "67", "348,180 348,205 373,205 373,180"),
                new KeyboardKeyMenuItem("MENU", "68", "377,180 377,205 402,205 402,180"),
                new KeyboardKeyMenuItem("RIGHT MENU", "69", "406,180 406,205 445,205 445,180"),
                new KeyboardKeyMenuItem("LEFT", "79", "457,180 457,205 482,205 482,180", null, 467, 189, AssetFolder + "key_left.png"),
                new KeyboardKeyMenuItem("DOWN", "84", "486,180 486,205 511,205 511,180", null, 495, 191, AssetFolder + "key_down.png"),
                new KeyboardKeyMenuItem("RIGHT", "89", "515,180 515,205 540,205 540,180", null, 526, 189, AssetFolder + "key_right.png"),
                new KeyboardKeyMenuItem("NUM 0", "99", "552,180 552,205 604,205 604,180"),
                new KeyboardKeyMenuItem("NUM DEL", "104", "610,180 610,205 635,205 635,180"),
            });
    }
}
