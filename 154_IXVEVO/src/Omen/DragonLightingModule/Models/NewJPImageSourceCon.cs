/*
 * Maps a key identifier string, such as "KeyQ" or "KeyPad7", to the relative path of a key image
 * under Assets\KeyboardStatic\NewJPKey for a WPF binding. Convert tests the string against each
 * known identifier in one long if/else chain and returns the path set by the branch that matches.
 * Anything unmatched, including null, keeps the 0.png path. ConvertBack rejects every call, so the
 * converter works in one direction only. The class holds no state, so one instance can serve any
 * number of bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Implements IValueConverter so a XAML binding can turn a key name held by a view model into
    /// an image path. The value returned is a plain string, so the target property must accept or
    /// convert a string path.
    /// </summary>
    public class NewJPImageSourceCon : IValueConverter
    {
        /// <summary>
        /// Only value is read; targetType, parameter and culture are ignored. The result is always
        /// a non-null string, because the fallback path is set before any test runs.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This fallback is returned for null input and for any identifier with no branch
            // below, so an unknown key shows the same image as Key0.
            string volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\0.png";
            // A null value skips every comparison and keeps the fallback. For example, an unset
            // binding source returns ..\Assets\KeyboardStatic\NewJPKey\0.png.
            if (value != null)
            {
                // This is a hard cast: a non-string value such as a number throws
                // InvalidCastException out of Convert instead of falling back, so bound properties
                // must be strings.
                string sourceToSet = (string)value;
                // Each test is exact, ordinal, case-sensitive string equality, so "keyq" or "
                // KeyQ" matches no branch and gets the fallback. The branches are mutually
                // exclusive, so their order does not change the result.
                if (sourceToSet == "Key1")
                {
                    // Number-row digits map to files named by the bare digit, e.g. "Key1" gives
                    // ..\Assets\KeyboardStatic\NewJPKey\1.png. The keypad digits further down use
                    // a _pad suffix instead.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\1.png";
                }
                else if (sourceToSet == "Key2")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\2.png";
                }
                else if (sourceToSet == "Key3")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\3.png";
                }
                else if (sourceToSet == "Key4")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\4.png";
                }
                else if (sourceToSet == "Key5")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\5.png";
                }
                else if (sourceToSet == "Key6")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\6.png";
                }
                else if (sourceToSet == "Key7")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\7.png";
                }
                else if (sourceToSet == "Key8")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\8.png";
                }
                else if (sourceToSet == "Key9")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\9.png";
                }
                else if (sourceToSet == "Key0")
                {
                    // Key0 resolves to the same path as the fallback, so a result of 0.png alone
                    // cannot tell Key0 apart from an unrecognized name.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\0.png";
                }
                else if (sourceToSet == "KeyEsc")
                {
                    // Named keys use upper-case file names that spell the key out: "KeyEsc"
                    // becomes ESC.png, "KeyIns" INSERT.png and "KeyDel" DELETE.png. Neither the
                    // identifier nor the file name is derived from the other, so both sides must
                    // be edited together.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\ESC.png";
                }
                else if (sourceToSet == "KeyIns")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\INSERT.png";
                }
                else if (sourceToSet == "KeyDel")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\DELETE.png";
                }
                else if (sourceToSet == "KeyF1")
                {
                    // Function keys keep their label as the file name, from "KeyF1" to F1.png
                    // through "KeyF12" to F12.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F1.png";
                }
                else if (sourceToSet == "KeyF2")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F2.png";
                }
                else if (sourceToSet == "KeyF3")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F3.png";
                }
                else if (sourceToSet == "KeyF4")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F4.png";
                }
                else if (sourceToSet == "KeyF5")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F5.png";
                }
                else if (sourceToSet == "KeyF6")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F6.png";
                }
                else if (sourceToSet == "KeyF7")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F7.png";
                }
                else if (sourceToSet == "KeyF8")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F8.png";
                }
                else if (sourceToSet == "KeyF9")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F9.png";
                }
                else if (sourceToSet == "KeyF10")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F10.png";
                }
                else if (sourceToSet == "KeyF12")
                {
                    // F12 is tested before F11, which has no effect because every test is exact
                    // equality: "KeyF11" fails the F12 test and matches the next branch.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F12.png";
                }
                else if (sourceToSet == "KeyF11")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F11.png";
                }
                else if (sourceToSet == "KeyP1")
                {
                    // The P1 to P6 identifiers map to P1.png through P6.png, one image per key.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P1.png";
                }
                else if (sourceToSet == "KeyP2")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P2.png";
                }
                else if (sourceToSet == "KeyP3")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P3.png";
                }
                else if (sourceToSet == "KeyP4")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P4.png";
                }
                else if (sourceToSet == "KeyP5")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P5.png";
                }
                else if (sourceToSet == "KeyP6")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P6.png";
                }
                else if (sourceToSet == "KeyTilde")
                {
                    // From here the file names describe the glyph instead of repeating the
                    // identifier: "KeyTilde" gives TILDE.png, "KeyHyphen" DASH.png, "KeyBack"
                    // BACK.png and "KeyEqual" EQUAL.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\TILDE.png";
                }
                else if (sourceToSet == "KeyHyphen")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\DASH.png";
                }
                else if (sourceToSet == "KeyBack")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\BACK.png";
                }
                else if (sourceToSet == "KeyEqual")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\EQUAL.png";
                }
                else if (sourceToSet == "KeyTab")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\TAB.png";
                }
                else if (sourceToSet == "KeyQ")
                {
                    // Letter keys map to single-letter files, e.g. "KeyQ" to Q.png. Only the
                    // upper-case letter after "Key" matches.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Q.png";
                }
                else if (sourceToSet == "KeyW")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\W.png";
                }
                else if (sourceToSet == "KeyE")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\E.png";
                }
                else if (sourceToSet == "KeyR")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\R.png";
                }
                else if (sourceToSet == "KeyT")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\T.png";
                }
                else if (sourceToSet == "KeyY")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Y.png";
                }
                else if (sourceToSet == "KeyU")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\U.png";
                }
                else if (sourceToSet == "KeyI")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\I.png";
                }
                else if (sourceToSet == "KeyO")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\O.png";
                }
                else if (sourceToSet == "KeyP")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\P.png";
                }
                else if (sourceToSet == "KeyBracketsL")
                {
                    // The bracket identifiers end in L and R, but the files are named
                    // OPEN-BRACKET.png and CLOSE-BRACKET.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\OPEN-BRACKET.png";
                }
                else if (sourceToSet == "KeyBracketsR")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\CLOSE-BRACKET.png";
                }
                else if (sourceToSet == "KeyCaps")
                {
                    // "KeyCaps" maps to CAPS.png, following the same short upper-case naming as
                    // TAB.png above.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\CAPS.png";
                }
                else if (sourceToSet == "KeyA")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\A.png";
                }
                else if (sourceToSet == "KeyS")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\S.png";
                }
                else if (sourceToSet == "KeyD")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\D.png";
                }
                else if (sourceToSet == "KeyF")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\F.png";
                }
                else if (sourceToSet == "KeyG")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\G.png";
                }
                else if (sourceToSet == "KeyH")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\H.png";
                }
                else if (sourceToSet == "KeyJ")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\J.png";
                }
                else if (sourceToSet == "KeyK")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K.png";
                }
                else if (sourceToSet == "KeyL")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\L.png";
                }
                else if (sourceToSet == "KeyColon")
                {
                    // "KeyColon" maps to SEMICOLON.png, not to a colon image. Here the identifier
                    // and the file name differ, so tracing an image back to its key needs this
                    // table.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\SEMICOLON.png";
                }
                else if (sourceToSet == "KeyQuote")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\QUOTE.png";
                }
                else if (sourceToSet == "KeyEnter")
                {
                    // The main Enter key uses ENTER.png, while the keypad Enter below has its own
                    // ENTER_pad.png, so the two can be drawn differently.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\ENTER.png";
                }
                else if (sourceToSet == "KeyShiftL")
                {
                    // Left and right modifiers get separate images through an _L or _R suffix,
                    // e.g. "KeyShiftL" to SHIFT_L.png and "KeyShiftR" to SHIFT_R.png. Ctrl and Alt
                    // follow the same pattern.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\SHIFT_L.png";
                }
                else if (sourceToSet == "KeyZ")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Z.png";
                }
                else if (sourceToSet == "KeyX")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\X.png";
                }
                else if (sourceToSet == "KeyC")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\C.png";
                }
                else if (sourceToSet == "KeyV")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\V.png";
                }
                else if (sourceToSet == "KeyB")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\B.png";
                }
                else if (sourceToSet == "KeyN")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\N.png";
                }
                else if (sourceToSet == "KeyM")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\M.png";
                }
                else if (sourceToSet == "KeyComma")
                {
                    // Bottom-row punctuation is spelled out: "KeyComma" gives COMMA.png, "KeyDot"
                    // PERIOD.png and "KeySlash" FORWARD-SLASH.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\COMMA.png";
                }
                else if (sourceToSet == "KeyDot")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\PERIOD.png";
                }
                else if (sourceToSet == "KeySlash")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\FORWARD-SLASH.png";
                }
                else if (sourceToSet == "KeyShiftR")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\SHIFT_R.png";
                }
                else if (sourceToSet == "KeyCtrlL")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\CTRL_L.png";
                }
                else if (sourceToSet == "KeyFN")
                {
                    // The identifier uses upper-case FN, so "KeyFn" matches nothing and gets the
                    // fallback image.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\FN.png";
                }
                else if (sourceToSet == "KeyWin")
                {
                    // "KeyWin" maps to WINDOWS.png, the full word rather than the identifier's
                    // short form.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\WINDOWS.png";
                }
                else if (sourceToSet == "KeyAltL")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\ALT_L.png";
                }
                else if (sourceToSet == "KeySpace")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\SPACE-BAR.png";
                }
                else if (sourceToSet == "KeyAltR")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\ALT_R.png";
                }
                else if (sourceToSet == "KeyCtrlR")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\CTRL_R.png";
                }
                else if (sourceToSet == "KeyOmen")
                {
                    // "KeyOmen" has its own OMEN.png image.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\OMEN.png";
                }
                else if (sourceToSet == "KeyPrtSC")
                {
                    // "KeyPrtSC" maps to END-PRT-SC.png, a file name that says more than the
                    // identifier. The mixed-case "PrtSC" spelling must match exactly.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\END-PRT-SC.png";
                }
                else if (sourceToSet == "KeyPageUp")
                {
                    // The page keys use the short forms PG-UP.png and PG-DN.png for "KeyPageUp"
                    // and "KeyPageDn".
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\PG-UP.png";
                }
                else if (sourceToSet == "KeyPageDn")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\PG-DN.png";
                }
                else if (sourceToSet == "KeyNumLock")
                {
                    // The numeric keypad starts here. Its identifiers begin with "KeyPad", apart
                    // from "KeyNumLock", and most files carry a _pad suffix, such as
                    // NUMLOCK_pad.png and Forward_Slash_pad.png, so they never share an image with
                    // main-row keys.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\NUMLOCK_pad.png";
                }
                else if (sourceToSet == "KeyPadSlash")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Forward_Slash_pad.png";
                }
                else if (sourceToSet == "KeyPadStar")
                {
                    // "KeyPadStar" is the one keypad key whose file, Star.png, has no _pad suffix.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Star.png";
                }
                else if (sourceToSet == "KeyPadHyphen")
                {
                    // "KeyPadHyphen" uses Dash_pad.png, separate from the main-row DASH.png chosen
                    // for "KeyHyphen".
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Dash_pad.png";
                }
                else if (sourceToSet == "KeyPad7")
                {
                    // Keypad digits are listed in 7-8-9, 4-5-6, 1-2-3, 0 order and map to a digit
                    // plus _pad, e.g. "KeyPad7" to 7_pad.png, so they never share an image with
                    // "Key7".
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\7_pad.png";
                }
                else if (sourceToSet == "KeyPad8")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\8_pad.png";
                }
                else if (sourceToSet == "KeyPad9")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\9_pad.png";
                }
                else if (sourceToSet == "KeyPad4")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\4_pad.png";
                }
                else if (sourceToSet == "KeyPad5")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\5_pad.png";
                }
                else if (sourceToSet == "KeyPad6")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\6_pad.png";
                }
                else if (sourceToSet == "KeyPad1")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\1_pad.png";
                }
                else if (sourceToSet == "KeyPad2")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\2_pad.png";
                }
                else if (sourceToSet == "KeyPad3")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\3_pad.png";
                }
                else if (sourceToSet == "KeyPad0")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\0_pad.png";
                }
                else if (sourceToSet == "KeyPadDot")
                {
                    // "KeyPadDot" maps to Period_pad.png, matching how "KeyDot" maps to PERIOD.png
                    // on the main rows.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\Period_pad.png";
                }
                else if (sourceToSet == "KeyPadPlus")
                {
                    // "KeyPadPlus" and "KeyPadEnter" map to PLUS_pad.png and ENTER_pad.png,
                    // keeping the keypad suffix.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\PLUS_pad.png";
                }
                else if (sourceToSet == "KeyPadEnter")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\ENTER_pad.png";
                }
                else if (sourceToSet == "KeyArrUP")
                {
                    // The arrow identifiers differ in case: "KeyArrUP" uses upper-case UP, while
                    // "KeyArrLeft", "KeyArrDown" and "KeyArrRight" are mixed case. Each maps to a
                    // direction-ARROW.png file such as UP-ARROW.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\UP-ARROW.png";
                }
                else if (sourceToSet == "KeyArrLeft")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\LEFT-ARROW.png";
                }
                else if (sourceToSet == "KeyArrDown")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\DOWN-ARROW.png";
                }
                else if (sourceToSet == "KeyArrRight")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\RIGHT-ARROW.png";
                }
                else if (sourceToSet == "KeyK14")
                {
                    // "KeyK14", "KeyK42", "KeyK56", "KeyK131", "KeyK132" and "KeyK133" each map to
                    // the file named by the part after "Key", e.g. K14.png.
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K14.png";
                }
                else if (sourceToSet == "KeyK42")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K42.png";
                }
                else if (sourceToSet == "KeyK56")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K56.png";
                }
                else if (sourceToSet == "KeyK131")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K131.png";
                }
                else if (sourceToSet == "KeyK132")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K132.png";
                }
                else if (sourceToSet == "KeyK133")
                {
                    volatileKeyImageSource = "..\\Assets\\KeyboardStatic\\NewJPKey\\K133.png";
                }
            }
            // Returns a relative path with backslashes. Whatever consumes the binding resolves it,
            // and nothing here checks that the file exists.
            return volatileKeyImageSource;
        }

        /// <summary>
        /// Throws NotSupportedException on every call, so a TwoWay or OneWayToSource binding using
        /// this converter fails when it tries to write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

    }
}
