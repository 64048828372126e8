/*
 * Blocks single keystrokes in a text box when the character the key would type matches the regular
 * expression in NotAllowedText. Each key press is caught in the preview phase and turned into a
 * character by KeyToChar, which uses the key plus the current Shift, Caps Lock, Ctrl and Alt
 * state. A matching key is marked handled. Keys outside KeyToChar's table are never blocked, and
 * neither is any key pressed with Ctrl or Alt held.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for RestrictedTextBox.xaml
    /// </summary>
    public partial class RestrictedTextBox : TextBox
    {
        /// <summary>
        /// Holds a regular expression pattern, not a literal list of characters; null turns
        /// filtering off. For example "[^0-9]" blocks every mapped key except the digits.
        /// </summary>
        public static readonly DependencyProperty NotAllowedTextProperty =
            DependencyProperty.Register("NotAllowedText", typeof(string), typeof(RestrictedTextBox));

        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(RestrictedTextBox));

        public RestrictedTextBox()
        {
            InitializeComponent();
        }

        public string NotAllowedText
        {
            get { return (string)GetValue(NotAllowedTextProperty); }
            set { SetValue(NotAllowedTextProperty, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            char ch = '\0';
            // KeyToChar returns false for unmapped keys and for Ctrl/Alt combinations, so
            // shortcuts such as Ctrl+V pass even when the pattern matches the letter.
            if (KeyToChar(e.Key, ref ch) && NotAllowedText != null)
            {
                // The Regex is rebuilt on every key press, so a new NotAllowedText applies from
                // the next key; an invalid pattern throws here, inside the key handler.
                var backlash = new Regex(NotAllowedText);
                // The pattern is tested against a one-character string: "[0-9]" blocks D5 without
                // Shift but lets Shift+D5 through, since that yields '%'.
                if (backlash.IsMatch(ch.ToString()))
                {
                    // Handling the preview event stops this key press from routing further.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Maps a key to the character it would type, using a fixed table rather than the active
        /// keyboard layout. It returns true only when the key is in the table and neither Ctrl nor
        /// Alt is held. With Ctrl or Alt held, character is still filled in, but the result is
        /// false.
        /// </summary>
        public static bool KeyToChar(Key key, ref char character)
        {
            var alt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
            var ctrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var shift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            var noModifiers = !alt && !ctrl;

            var caps = Console.CapsLock;
            // Caps Lock and Shift cancel out for letters: both on gives 'a', either alone gives
            // 'A'. Caps Lock is read through Console.CapsLock.
            var upperCase = (caps && !shift) || (!caps && shift);

            switch (key)
            {
                // Enter gives '\n' and Tab gives '\t', so a whitespace pattern such as \s also
                // blocks them along with Space.
                case Key.Return: character = '\n'; break;
                case Key.A: character = upperCase ? 'A' : 'a'; break;
                case Key.B: character = upperCase ? 'B' : 'b'; break;
                case Key.C: character = upperCase ? 'C' : 'c'; break;
                case Key.D: character = upperCase ? 'D' : 'd'; break;
                case Key.E: character = upperCase ? 'E' : 'e'; break;
                case Key.F: character = upperCase ? 'F' : 'f'; break;
                case Key.G: character = upperCase ? 'G' : 'g'; break;
                case Key.H: character = upperCase ? 'H' : 'h'; break;
                case Key.I: character = upperCase ? 'I' : 'i'; break;
                case Key.J: character = upperCase ? 'J' : 'j'; break;
                case Key.K: character = upperCase ? 'K' : 'k'; break;
                case Key.L: character = upperCase ? 'L' : 'l'; break;
                case Key.M: character = upperCase ? 'M' : 'm'; break;
                case Key.N: character = upperCase ? 'N' : 'n'; break;
                case Key.O: character = upperCase ? 'O' : 'o'; break;
                case Key.P: character = upperCase ? 'P' : 'p'; break;
                case Key.Q: character = upperCase ? 'Q' : 'q'; break;
                case Key.R: character = upperCase ? 'R' : 'r'; break;
                case Key.S: character = upperCase ? 'S' : 's'; break;
                case Key.T: character = upperCase ? 'T' : 't'; break;
                case Key.U: character = upperCase ? 'U' : 'u'; break;
                case Key.V: character = upperCase ? 'V' : 'v'; break;
                case Key.W: character = upperCase ? 'W' : 'w'; break;
                case Key.X: character = upperCase ? 'X' : 'x'; break;
                case Key.Y: character = upperCase ? 'Y' : 'y'; break;
                case Key.Z: character = upperCase ? 'Z' : 'z'; break;
                // Digit and punctuation keys depend on Shift only; Caps Lock does not change them.
                case Key.D0: character = shift ? ')' : '0'; break;
                case Key.D1: character = shift ? '!' : '1'; break;
                case Key.D2: character = shift ? '@' : '2'; break;
                case Key.D3: character = shift ? '#' : '3'; break;
                case Key.D4: character = shift ? '$' : '4'; break;
                case Key.D5: character = shift ? '%' : '5'; break;
                case Key.D6: character = shift ? '^' : '6'; break;
                case Key.D7: character = shift ? '&' : '7'; break;
                case Key.D8: character = shift ? '*' : '8'; break;
                case Key.D9: character = shift ? '(' : '9'; break;
                case Key.OemPlus: character = shift ? '+' : '='; break;
                case Key.OemMinus: character = shift ? '_' : '-'; break;
                case Key.Oem2: character = shift ? '?' : '/'; break;
                case Key.OemComma: character = shift ? '<' : ','; break;
                case Key.OemPeriod: character = shift ? '>' : '.'; break;
                case Key.Oem4: character = shift ? '{' : '['; break;
                case Key.Oem7: character = shift ? '"' : '\''; break;
                case Key.Oem1: character = shift ? ':' : ';'; break;
                case Key.Oem3: character = shift ? '~' : '`'; break;
                case Key.Oem5: character = shift ? '|' : '\\'; break;
                case Key.Oem6: character = shift ? '}' : ']'; break;
                case Key.Tab: character = '\t'; break;
                case Key.Space: character = ' '; break;
                // Keypad keys ignore Shift and always produce the symbol printed on the key.
                case Key.NumPad0: character = '0'; break;
                case Key.NumPad1: character = '1'; break;
                case Key.NumPad2: character = '2'; break;
                case Key.NumPad3: character = '3'; break;
                case Key.NumPad4: character = '4'; break;
                case Key.NumPad5: character = '5'; break;
                case Key.NumPad6: character = '6'; break;
                case Key.NumPad7: character = '7'; break;
                case Key.NumPad8: character = '8'; break;
                case Key.NumPad9: character = '9'; break;
                case Key.Subtract: character = '-'; break;
                case Key.Add: character = '+'; break;
                case Key.Decimal: character = '.'; break;
                case Key.Divide: character = '/'; break;
                case Key.Multiply: character = '*'; break;
                // Arrows, Backspace, Delete and every other key outside the table end here and are
                // never blocked.
                default:
                    character = (char)0;
                    return false;
            }

            return noModifiers;
        }
    }
}
