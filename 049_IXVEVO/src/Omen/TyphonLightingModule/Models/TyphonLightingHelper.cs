using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TyphonLightingModule.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace IXVEVO.Omen.TyphonLightingModule.Models
{
    /// <summary>
    /// Helper class to hold the helper methods related to this module.
    /// </summary>
    public class TyphonLightingHelper
    {
        /// <summary>
        /// The current lighting mode.
        /// </summary>
        private static LightingMode _currentMode;

        /// <summary>
        /// The current lighting mode V2.
        /// </summary>
        private static LightingModeV2 _currentModeV2;

        /// <summary>
        /// The Resource Dictionary of TyphonLightingUserControl
        /// </summary>
        private static ResourceDictionary _resourceDictionary;

        /// <summary>
        /// The modes of lighting.
        /// </summary>
        public static LightingMode CurrentMode
        {
            // Process-wide static state that is stored separately from CurrentModeV2, so setting
            // one never updates the other.
            get { return _currentMode; }
            set { _currentMode = value; }
        }

        /// <summary>
        /// The modes of lighting.
        /// </summary>
        public static LightingModeV2 CurrentModeV2
        {
            // Independent of CurrentMode; callers using the V2 enum must set this one themselves.
            get { return _currentModeV2; }
            set { _currentModeV2 = value; }
        }

        /// <summary>
        /// The resource dictionary of TyphonLightingUserControl 
        /// </summary>
        public static ResourceDictionary ResourceDictionary
        {
            get
            {
                // Created once and shared by every caller, so styles from LightingStyles.xaml are
                // loaded only on the first access.
                if (_resourceDictionary == null)
                {
                    _resourceDictionary = new ResourceDictionary();
                    _resourceDictionary.Source = new Uri("/IXVEVO.Omen.TyphonLightingModule;component/Styles/LightingStyles.xaml", UriKind.Relative);
                }

                return _resourceDictionary;
            }
        }

        /// <summary>
        /// Logs an error message using the OMEN Event Source logger.
        /// </summary>
        /// <param name="msg">The error message to log</param>
        /// <param name="callerName">The name of the method or property that called this method, automatically provided by [System.Runtime.CompilerServices.CallerMemberName]</param>
        public static void LogError(string msg, [CallerMemberName] string callerName = "")
        {
            // The message is prefixed with the module and caller, so caller "Apply" with msg
            // "failed" logs "TyphonLightingModule (Apply) : failed".
            OMENEventSource.Log.Error("TyphonLightingModule (" + callerName + ") : " + msg);
        }

        /// <summary>
        /// Converts an int brightness to a brightness setting
        /// </summary>
        /// <param name="brightnessInt"> brightness on int</param>
        /// <returns> converted brightness setting </returns>
        public static ChassisLightingConsts.BrightnessSetting ConvertBrightnessFromInt(int brightnessInt)
        {
            // Only 50 maps to Dim; 100 and any other value, including 0 and negatives, map to
            // Bright.
            switch (brightnessInt)
            {
                case 50:
                    return ChassisLightingConsts.BrightnessSetting.Dim;
                case 100:
                    return ChassisLightingConsts.BrightnessSetting.Bright;
                default:
                    return ChassisLightingConsts.BrightnessSetting.Bright;
            }
        }
    }
}
