/*
 * Shared layout constants for the macro screen: macro key and warning message sizes, the ordered
 * list of five supported macro modes, and two fixed canvas offsets. The offsets are exposed
 * through Lazy wrappers, but each one always yields the same literal.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.AccessoryMouseMacroModuleV3.Models
{
    public class Consts
    {
        public const double MacroKeyWidth = 112;
        public const double MacroKeyHeight = 88;
        public const double WarningMessageWidth = 256;
        public const double WarningMessageHeight = 112;

        public static readonly List<AccessoryMacroType> SupportModesParameter = new()
        {
            AccessoryMacroType.Normal, AccessoryMacroType.Combo, AccessoryMacroType.RunOnce, AccessoryMacroType.Toggle,
            AccessoryMacroType.DoubleClick
        };

 
        
        /// <summary>
        /// The float literals widen to double. The value is computed on first access to the static
        /// property and reused after that.
        /// </summary>
        private static Lazy<double> _mainGridToMacroKeyCanvasLeftShift = new(() => 1088f);
        public static double MainGridToMacroKeyCanvasLeftShift => _mainGridToMacroKeyCanvasLeftShift.Value;
        private static Lazy<double> _mainGridToMacroKeyCanvasTopShift = new(() => 104f);
        public static double MainGridToMacroKeyCanvasTopShift => _mainGridToMacroKeyCanvasTopShift.Value;

    }
}
