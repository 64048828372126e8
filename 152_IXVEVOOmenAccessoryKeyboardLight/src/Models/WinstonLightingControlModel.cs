/*
 * Supplies the on-screen key map for one keyboard model's lighting editor: each key is a name, a
 * code string and a polygon outline in the keyboard image's coordinates. There are two key sets,
 * built lazily and cached. Each one puts its own region-specific keys in front of a shared list of
 * common keys. KeyboardLayout picks one set from the language the device reports. On first use it
 * gives that set's keys their fill brushes. SetKeyboardCommonProperties sets the background image
 * and outline strokes on the view model, separately from the per-key brushes.
 */
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Controls;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Ixvevo.Bridge.Client.SDKs.McuSDK2.General.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models
{
    /// <summary>
    /// Overrides the identity and layout members of AccessoryKeyboardLightingV3ControlModel for
    /// this keyboard; every layout member here is a lazily cached value, so repeated reads return
    /// the same key objects.
    /// </summary>
    public class WinstonLightingControlModel : AccessoryKeyboardLightingV3ControlModel
    {
        /// <summary>
        /// Caches for KeyboardLayout87 and KeyboardLayout88, set on first read and never rebuilt,
        /// so the brushes KeyboardLayout assigns to their items persist across reads.
        /// </summary>
        private KeyboardKeyMenuItem[] _keyboardLayout87;
        private KeyboardKeyMenuItem[] _keyboardLayout88;

        public override AccessoryEnums.AccessoryType Type => AccessoryEnums.AccessoryType.Keyboard_Winston;
        public override string ControlName => "WinstonLightingControl";
        public override string GaModuleName => GaConstants.AccessoryKeyboardWinstonModuleName;

        /// <summary>
        /// Brush instances are shared by every key that uses them, so changing a brush's Color
        /// would recolour all those keys at once. Only W, A, S and D get this darker idle fill; the
        /// arrow keys use the standard idle fill but share the hover and checked brushes below.
        /// </summary>
        private readonly SolidColorBrush _wasdFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#606060"));
        private readonly SolidColorBrush _wasdArrowFillHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"));
        private readonly SolidColorBrush _wasdArrowFillChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000"));

        /// <summary>
        /// Idle, hover and checked fills for every key that is neither WASD nor an arrow.
        /// </summary>
        private readonly SolidColorBrush _stdKeyFill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#303030"));
        private readonly SolidColorBrush _stdKeyFillHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"));
        private readonly SolidColorBrush _stdKeyFillChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));

        /// <summary>
        /// Hover and checked stroke thickness are zero, so only idle keys show the 0.5-wide grey
        /// outline; highlighted keys show just their fill.
        /// </summary>
        public override void SetKeyboardCommonProperties(KeyboardControlViewModel keyboard)
        {
            keyboard.KeyboardImage = AssetFolder + "keyboard_blank.png";
            keyboard.StdKeyArcRoundness = 4;
            keyboard.StdKeyStroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#757575"));
            keyboard.StdKeyStrokeHover = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#eeeeee"));
            keyboard.StdKeyStrokeChecked = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            keyboard.StdKeyStrokeThickness = 0.5;
            keyboard.StdKeyStrokeThicknessHover = 0;
            keyboard.StdKeyStrokeThicknessChecked = 0;
        }

        /// <summary>
        /// Runs the language query and layout choice on every get; only the brush assignment is
        /// skipped after the first time.
        /// </summary>
        public override KeyboardKeyMenuItem[] KeyboardLayout
        {
            get
            {
                // Starts from the 87-key set so the switch only has to override it for non-US
                // languages.
                var layout = KeyboardLayout87;
                // Blocks on the device query with .Result each time the layout is read. Only en_US
                // keeps the 87-key set; any other reported language, including ones added to the
                // enum later, gets the 88-key set.
                switch (Hid.GetKeyboardLanguage().Result)
                {
                    case KeyboardLanguage.LANGUAGE_US_ENGLISH:
                        break;
                    default:
                        layout = KeyboardLayout88;
                        break;
                }
                // Only the first item is checked, as a marker that the whole array was already
                // styled. Both arrays hold the same common-key objects, because each is built by
                // concatenating the one cached CommonKeyboardLayout list. Styling one array
                // therefore also styles the other's common keys. The other array's first item is a
                // region-specific key whose fill is still null, so the loop still runs once for it
                // and reassigns the same brushes.
                if (layout[0].MenuFill is null)
                    foreach (var k in layout)
                    {
                        // Matching is by exact MenuName, so renaming a key in the layout lists
                        // silently drops its special colouring. Example: "UP" gives isWASD false
                        // and isArrow true, so it gets the standard idle fill, the light hover
                        // fill and the red checked fill.
                        var isWASD = k.MenuName == "W" || k.MenuName == "A" || k.MenuName == "S" || k.MenuName == "D";
                        var isArrow = k.MenuName == "UP" || k.MenuName == "DOWN" || k.MenuName == "LEFT" || k.MenuName == "RIGHT";
                        var isArrowWASD = isWASD || isArrow;
                        // Idle fill sets WASD apart; hover and checked below group the arrows with
                        // WASD.
                        k.MenuFill = isWASD ? _wasdFill : _stdKeyFill;
                        k.MenuFillHover = isArrowWASD ? _wasdArrowFillHover : _stdKeyFillHover;
                        k.MenuFillChecked = isArrowWASD ? _wasdArrowFillChecked : _stdKeyFillChecked;
                    }
                // Returns the cached array itself, not a copy, so changes callers make to its
                // items affect later reads.
                return layout;
            }
        }

        /// <summary>
        /// Keys whose shape and position are the same in both layouts. Each point string lists the
        /// four corners of the key's outline; standard keys are 30 units square, for example ESC
        /// spans 31.3 to 61.3 across and 26.1 to 56.1 down. Wider keys such as TAB, BACKSPACE and
        /// SPACE only move their right-hand x. The WASD entries pass three more arguments after
        /// null: the key's top-left x and y, repeated from its first point, and an overlay image
        /// path. The grave, backslash, quote, ENTER and shift-area keys are left out here because
        /// the two layouts place them differently.
        /// </summary>
        public override List<KeyboardKeyMenuItem> CommonKeyboardLayout => _commonKeyboardLayout = _commonKeyboardLayout ?? new List<KeyboardKeyMenuItem>
        {
            new KeyboardKeyMenuItem("ESC","110","31.3,26.1 31.3,56.1 61.3,56.1 61.3,26.1"),
            new KeyboardKeyMenuItem("F1","112","84.4,26.1 84.4,56.1 114.4,56.1 114.4,26.1"),
            new KeyboardKeyMenuItem("F2","113","116.7,26.1 116.7,56.1  146.7,56.1 146.7,26.1"),
            new KeyboardKeyMenuItem("F3","114","149,26.1 149,56.1 179,56.1 179,26.1"),
            new KeyboardKeyMenuItem("F4","115","181.3,26.1 181.3,56.1 211.3,56.1 211.3,26.1"),
            new KeyboardKeyMenuItem("F5","116","234.4,26.1 234.4,56.1 264.4,56.1 264.4,26.1"),
            new KeyboardKeyMenuItem("F6","117","266.7,26.1 266.7,56.1 296.7,56.1 296.7,26.1"),
            new KeyboardKeyMenuItem("F7","118","299,26.1 299,56.1 329,56.1 329,26.1"),
            new KeyboardKeyMenuItem("F8","119","331.3,26.1 331.3,56.1 361.3,56.1 361.3,26.1"),
            new KeyboardKeyMenuItem("F9","120","383.3,26.1 383.3,56.1 413.3,56.1 413.3,26.1"),
            new KeyboardKeyMenuItem("F10","121","415.6,26.1 415.6,56.1 445.6,56.1 445.6,26.1"),
            new KeyboardKeyMenuItem("F11","122","447.9,26.1 447.9,56.1 477.9,56.1 477.9,26.1"),
            new KeyboardKeyMenuItem("F12","123","480.2,26.1 480.2,56.1 510.2,56.1 510.2,26.1"),
            new KeyboardKeyMenuItem("PRT SC","125","520.6,26.1 520.6,56.1 550.6,56.1 550.6,26.1"),
            new KeyboardKeyMenuItem("OMEN","126","552.4,26.1 552.4,56.1 582.4,56.1 582.4,26.1"),
            new KeyboardKeyMenuItem("PAUSE","127","584.2,26.1 584.2,56.1 614,56.1 614.2,26.1"),
            new KeyboardKeyMenuItem("1!","2","63.2,68.8 63.2,98.8 93.2,98.8 93.2,68.8"),
            new KeyboardKeyMenuItem("2@","3","95,68.8 95,98.8 125,98.8 125,68.8"),
            new KeyboardKeyMenuItem("3#","4","126.8,68.8 126.8,98.8 156.8,98.8 156.8,68.8"),
            new KeyboardKeyMenuItem("4$","5","158.6,68.8 158.6,98.8 188.6,98.8 188.6,68.8"),
            new KeyboardKeyMenuItem("5%","6","190.5,68.8 190.5,98.8 220.5,98.8 220.5,68.8"),
            new KeyboardKeyMenuItem("6^","7","222.3,68.8 222.3,98.8 252.3,98.8 252.3,68.8"),
            new KeyboardKeyMenuItem("7&","8","254.1,68.8 254.1,98.8 284.1,98.8 284.1,68.8"),
            new KeyboardKeyMenuItem("8*","9","285.9,68.8 285.9,98.8 315.9,98.8 315.9,68.8"),
            new KeyboardKeyMenuItem("9(","10","317.8,68.8 317.8,98.8 347.8,98.8 347.8,68.8"),
            new KeyboardKeyMenuItem("0)","11","349.6,68.8 349.6,98.8 379.6,98.8 379.6,68.8"),
            new KeyboardKeyMenuItem("-_","12","381.4,68.8 381.4,98.8 411.4,98.8 411.4,68.8"),
            new KeyboardKeyMenuItem("=+","13","413.3,68.8 413.3,98.8 443.3,98.8 443.3,68.8"),
            new KeyboardKeyMenuItem("BACKSPACE","15","445.1,68.8 445.1,98.8 510.3,98.8 510.3,68.8"),
            new KeyboardKeyMenuItem("INSERT","75","520.6,68.8 520.6,98.8 550.6,98.8 550.6,68.8"),
            new KeyboardKeyMenuItem("HOME","80","552.4,68.8 552.4,98.8 582.4,98.8 582.4,68.8"),
            new KeyboardKeyMenuItem("PG UP","85","584.2,68.8 584.2,98.8 614.2,98.8 614.2,68.8"),
            new KeyboardKeyMenuItem("TAB","16","31.3,100.8 31.3,130.8 78.6,130.8 78.6,100.8"),
            new KeyboardKeyMenuItem("Q","17","80.5,100.8 80.5,130.8 110.5,130.8 110.5,100.8"),
            new KeyboardKeyMenuItem("W","18","112.3,100.8 112.3,130.8 142.3,130.8 142.3,100.8", null, 112.3, 100.8, AssetFolder + "key_wasd.png"),
            new KeyboardKeyMenuItem("E","19","144.1,100.8 144.1,130.8 174.1,130.8 174.1,100.8"),
            new KeyboardKeyMenuItem("R","20","175.9,100.8 175.9,130.8 205.9,130.8 205.9,100.8"),
            new KeyboardKeyMenuItem("T","21","207.8,100.8 207.8,130.8 237.8,130.8 237.8,100.8"),
            new KeyboardKeyMenuItem("Y","22","239.6,100.8 239.6,130.8 269.6,130.8 269.6,100.8"),
            new KeyboardKeyMenuItem("U","23","271.4,100.8 271.4,130.8 301.4,130.8 301.4,100.8"),
            new KeyboardKeyMenuItem("I","24","303.3,100.8 303.3,130.8 333.3,130.8 333.3,100.8"),
            new KeyboardKeyMenuItem("O","25","335.1,100.8 335.1,130.8 365.1,130.8 365.1,100.8"),
            new KeyboardKeyMenuItem("P","26","366.9,100.8 366.9,130.8 396.9,130.8 396.9,100.8"),
            new KeyboardKeyMenuItem("[{","27","398.7,100.8 398.7,130.8 428.7,130.8 428.7,100.8"),
            new KeyboardKeyMenuItem("]}","28","430.6,100.8 430.6,130.8 460.6,130.8 460.6,100.8"),
            new KeyboardKeyMenuItem("DELETE","76","520.6,100.8 520.6,130.8 550.6,130.8 550.6,100.8"),
            new KeyboardKeyMenuItem("END","81","552.4,100.8 552.4,130.8 582.4,130.8 582.4,100.8"),
            new KeyboardKeyMenuItem("PG DN","86","584.2,100.8 584.2,130.8 614.2,130.8 614.2,100.8"),
            new KeyboardKeyMenuItem("CAPS LOCK","30","31.3,132.8 31.3,162.8 86.2,162.8 86.2,132.8"),
            new KeyboardKeyMenuItem("A","31","88.1,132.8 88.1,162.8 118.1,162.8 118.1,132.8", null, 88.1, 132.8, AssetFolder + "key_wasd.png"),
            new KeyboardKeyMenuItem("S","32","119.9,132.8 119.9,162.8 149.9,162.8 149.9,132.8", null, 119.9, 132.8, AssetFolder + "key_wasd.png"),
            new KeyboardKeyMenuItem("D","33","151.7,132.8 151.7,162.8 181.7,162.8 181.7,132.8", null, 151.7, 132.8, AssetFolder + "key_wasd.png"),
            new KeyboardKeyMenuItem("F","34","183.5,132.8 183.5,162.8 213.5,162.8 213.5,132.8"),
            new KeyboardKeyMenuItem("G","35","215.5,132.8 215.5,162.8 245.5,162.8 245.5,132.8"),
            new KeyboardKeyMenuItem("H","36","247.2,132.8 247.2,162.8 277.2,162.8 277.2,132.8"),
            new KeyboardKeyMenuItem("J","37","279,132.8 279,162.8 309,162.8 309,132.8"),
            new KeyboardKeyMenuItem("K","38","310.9,132.8 310.9,162.8 340.9,162.8 340.9,132.8"),
            new KeyboardKeyMenuItem("L","39","342.7,132.8 342.7,162.8 372.7,162.8 372.7,132.8"),
            new KeyboardKeyMenuItem(";:","40","374.5,132.8 374.5,162.8 404.5,162.8 404.5,132.8"),
            new KeyboardKeyMenuItem("Z","46","103.7,164.8 103.7,194.8 133.7,194.8 133.7,164.8"),
            new KeyboardKeyMenuItem("X","47","135.6,164.8 135.6,194.8 165.6,194.8 165.6,164.8"),
            new KeyboardKeyMenuItem("C","48","167.4,164.8 167.4,194.8 197.4,194.8 197.4,164.8"),
            new KeyboardKeyMenuItem("V","49","199.2,164.8 199.2,194.8 229.2,194.8 229.2,164.8"),
            new KeyboardKeyMenuItem("B","50","231,164.8 231,194.8 261,194.8 261,164.8"),
            new KeyboardKeyMenuItem("N","51","262.9,164.8 262.9,194.8 292.9,194.8 292.9,164.8"),
            new KeyboardKeyMenuItem("M","52","294.7,164.8 294.7,194.8 324.7,194.8 324.7,164.8"),
            new KeyboardKeyMenuItem(",<","53","326.5,164.8 326.5,194.8 356.5,194.8 356.5,164.8"),
            new KeyboardKeyMenuItem(".>","54","358.4,164.8 358.4,194.8 388.4,194.8 388.4,164.8"),
            new KeyboardKeyMenuItem("/?","55","390.2,164.8 390.2,194.8 420.2,194.8 420.2,164.8"),
            new KeyboardKeyMenuItem("RIGHT SHIFT","57","422,164.8 422,194.8 510.3,194.8 510.3,164.8"),
            new KeyboardKeyMenuItem("UP","83","552.4,164.8 552.4,194.8 582.4,194.8 582.4,164.8"),
            new KeyboardKeyMenuItem("LEFT CTRL","58","31.3,196.8 31.3,226.8 78.6,226.8 78.6,196.8"),
            new KeyboardKeyMenuItem("LEFT WIN","60","80.5,196.8 80.5,226.8 110.5,226.8 110.5,196.8"),
            new KeyboardKeyMenuItem("LEFT ALT","61","112.3,196.8 112.3,226.8 150.1,226.8 150.1,196.8"),
            new KeyboardKeyMenuItem("SPACE","63","152,196.8 152,226.8 356.5,226.8 356.5,196.8"),
            new KeyboardKeyMenuItem("RIGHT ALT","66","358.4,196.8 358.4,226.8 397,226.8 397,196.8"),
            new KeyboardKeyMenuItem("FN","67","398.7,196.8 398.7,226.8 428.7,226.8 428.7,196.8"),
            new KeyboardKeyMenuItem("MENU","68","430.6,196.8 430.6,226.8 460.6,226.8 460.6,196.8"),
            new KeyboardKeyMenuItem("RIGHT CTRL","69","462.4,196.8 462.4,226.8 510.3,226.8 510.3,196.8"),
            new KeyboardKeyMenuItem("LEFT","79","520.6,196.8 520.6,226.8 550.6,226.8 550.6,196.8"),
            new KeyboardKeyMenuItem("DOWN","84","552.4,196.8 552.4,226.8 582.4,226.8 582.4,196.8"),
            new KeyboardKeyMenuItem("RIGHT","89","584.2,196.8 584.2,226.8 614.2,226.8 614.2,196.8")
        };

        /// <summary>
        /// The five keys specific to this set come first, followed by the common list. Index 0 must
        /// be a key from this list, because KeyboardLayout checks only index 0 to decide whether
        /// styling is done. ENTER here is a single-row rectangle from 438.1 to 510.2, and LEFT
        /// SHIFT runs the full width to 101.9.
        /// </summary>
        public KeyboardKeyMenuItem[] KeyboardLayout87 => _keyboardLayout87 = _keyboardLayout87 ?? new List<KeyboardKeyMenuItem>
        {
            new KeyboardKeyMenuItem("`~","1","31.3,68.8      31.3,98.8       61.3,98.8       61.3,68.8"),
            new KeyboardKeyMenuItem("\\|","29","462.4,100.8    462.4,130.8     510.3,130.8     510.3,100.8"),
            new KeyboardKeyMenuItem("'\"","41","406.3,132.8    406.3,162.8     436.3,162.8     436.3,132.8"),
            new KeyboardKeyMenuItem("ENTER","43","438.1,132.8    438.1,162.8     510.2,162.8     510.2,132.8"),
            new KeyboardKeyMenuItem("LEFT SHIFT","44","31.3,164.8     31.3,194.8      101.9,194.8     101.9,164.8")
        }.Concat(CommonKeyboardLayout).ToArray();

        /// <summary>
        /// Holds one more key than the 87 set. ENTER is an L-shaped six-point polygon covering two
        /// rows. Its two Rects split it into an upper part of 47.9 by 30 at 462.4,100.8 and a lower
        /// part of 40.4 by 32 at 469.9,130.8; both end at x 510.3. LEFT SHIFT is cut back to 70 so
        /// that the extra key code 45 fits at 71.9 to 101.9, where the 87 set's LEFT SHIFT ends.
        /// </summary>
        public KeyboardKeyMenuItem[] KeyboardLayout88 => _keyboardLayout88 = _keyboardLayout88 ?? new List<KeyboardKeyMenuItem>
        {
            new KeyboardKeyMenuItem("`¬","1","31.3,68.8      31.3,98.8       61.3,98.8       61.3,68.8"),
            new KeyboardKeyMenuItem("ENTER","43","462.4,100.8    462.4,129.8     469.9,130.8     469.9,162.8     510.3,162.8     510.3,100.8",new List<Rect>(){new Rect(462.4,100.8, 47.9,30), new Rect(469.9,130.8, 40.4,32) }),
            new KeyboardKeyMenuItem("'@","41","406.3,132.8    406.3,162.8     436.3,162.8     436.3,132.8"),
            new KeyboardKeyMenuItem("#~","42","438.1,132.8    438.1,162.8     468.1,162.8     468.1,132.8"),
            new KeyboardKeyMenuItem("LEFT SHIFT","44","31.3,164.8     31.3,194.8      70,194.8        70,164.8"),
            new KeyboardKeyMenuItem("\"|","45","71.9,164.8     71.9,194.8      101.9,194.8     101.9,164.8")
        }.Concat(CommonKeyboardLayout).ToArray();
    }
}
