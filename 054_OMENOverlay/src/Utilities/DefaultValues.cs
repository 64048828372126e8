using System.Collections.Generic;

namespace OMENOverlay.Utilities
{
    /// <summary>
    /// Built-in defaults: the settings SettingsViewModel falls back to with the selector's default
    /// position, and one widget state per widget plug-in (ID as the plug-in reports it, position its
    /// own default), none launched or locked.
    /// </summary>
    public static class DefaultValues
    {
        public static readonly List<FileHandler.Config> _defaultConfig = new List<FileHandler.Config>
        {
            new FileHandler.Config
            {
                Hotkey = 0, AutoHideEnabled = true, AutoHideTime = 5, BackgroundTransparency = 100,
                TextTransparency = 100, TextColorIndex = 0, TextColor_R = 238, TextColor_G = 238, TextColor_B = 238,
                PositionX = 10, PositionY = 10
            }
        };

        public static readonly List<FileHandler.WidgetState> _defaultWidgetState = new List<FileHandler.WidgetState>
        {
            new FileHandler.WidgetState { ID = "System Vitals", PositionX = 350, PositionY = 10 },
            new FileHandler.WidgetState { ID = "System Vitals Compact", PositionX = 10, PositionY = 10 },
            new FileHandler.WidgetState { ID = "Performance Control", PositionX = 690, PositionY = 10 },
            new FileHandler.WidgetState { ID = "Fan Monitor", PositionX = 10, PositionY = 10 },
        };
    }
}
