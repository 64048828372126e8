/*
 * Static, index-aligned tables for five hotkey labels: the label text in English, French, German
 * and Italian, plus a height and a bottom margin for each label. The same index picks the matching
 * entry in every list. For example, index 3 is the Ctrl/Alt/F9 label, with height 70 and bottom
 * margin 122. HotkeyTextDefinitionByCulture starts empty and stays mutable, so it holds nothing
 * until other code fills it.
 */
using System.Collections.Generic;
using System.Windows;

namespace OMENOverlay.Models
{
    public class HotkeyText
    {
        public static List<string> HotkeyTextDefinitionByCulture = new List<string>();

        /// <summary>
        /// Each "\n" starts a new line, so "Shift\n+\nF2" is three lines of text and the Ctrl+Alt
        /// entries are five lines.
        /// </summary>
        public static readonly List<string> HotkeyTextDefinition = new List<string>()
        {
            "Shift\n+\nF2",
            "Shift\n+\nF6",
            "Shift\n+\nF7",
            "Ctrl\n+\nAlt\n+\nF9",
            "Ctrl\n+\nAlt\n+\n1"
        };

        public static readonly List<string> HotkeyTextDefinition_FR = new List<string>()
        {
            "Maj\n+\nF2",
            "Maj\n+\nF6",
            "Maj\n+\nF7",
            "Ctrl\n+\nAlt\n+\nF9",
            "Ctrl\n+\nAlt\n+\n1"
        };

        public static readonly List<string> HotkeyTextDefinition_DE = new List<string>()
        {
            "Umschalt\n+\nF2",
            "Umschalt\n+\nF6",
            "Umschalt\n+\nF7",
            "Strg\n+\nAlt\n+\nF9",
            "Strg\n+\nAlt\n+\n1"
        };

        public static readonly List<string> HotkeyTextDefinition_IT = new List<string>()
        {
            "MAIUSC\n+\nF2",
            "MAIUSC\n+\nF6",
            "MAIUSC\n+\nF7",
            "Ctrl\n+\nAlt\n+\nF9",
            "Ctrl\n+\nAlt\n+\n1"
        };

        /// <summary>
        /// The five-line labels at indexes 3 and 4 get 70, and the three-line ones get 46.
        /// </summary>
        public static readonly List<double> HotkeyHeightDefinition = new List<double>()
        {
            46.0,
            46.0,
            46.0,
            70.0,
            70.0
        };

        /// <summary>
        /// Thickness takes (left, top, right, bottom), so every label shifts 2 left and only the
        /// bottom margin changes, rising to 122 for the two taller labels.
        /// </summary>
        public static readonly List<Thickness> HotkeyMarginBottomDefinition = new List<Thickness>()
        {
            new Thickness(-2, 000, 000, 100),
            new Thickness(-2, 000, 000, 100),
            new Thickness(-2, 000, 000, 100),
            new Thickness(-2, 000, 000, 122),
            new Thickness(-2, 000, 000, 122)
        };
    }
}
