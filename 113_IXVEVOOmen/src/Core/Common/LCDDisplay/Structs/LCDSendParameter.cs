/*
 * Collects the values passed along when content is sent to the LCD: rotation, power, brightness,
 * FPS, event, source paths, monitor and clock themes, durations and game state. It is not
 * bindable, so changes raise no notifications.
 */
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDSendParameter
    {
        public int LCDCurrentRotation { get; set; } = 0;

        public bool LCDCurrentOnOff { get; set; } = true;

        public int LCDCurrentBrightness { get; set; } = 100;

        public int CurrentFPS { get; set; } = 25;

        /// <summary>
        /// Has no initializer, so a new instance holds the enum's zero value.
        /// </summary>
        public LCDOGHEvent CurrentOGHEvent { get; set; }

        public string SourceFolderCleanPath { get; set; } = string.Empty;

        public string CurrentSourcePath { get; set; } = string.Empty;

        public List<string> CurrentSourcePathList { get; set; } = new List<string>();

        public List<string> CurrentSystemMonitorModeList { get; set; } = new List<string>();

        public string CurrentSystemMonitorTheme { get; set; } = string.Empty;

        public string CurrentClockTheme { get; set; } = string.Empty;

        /// <summary>
        /// Both durations are kept as text and default to "1".
        /// </summary>
        public string SystemMonitorDuration { get; set; } = "1";

        public string SlideShowDuration { get; set; } = "1";

        public bool CurrentGameClosed { get; set; } = false;

        public bool CurrentGameShowOnce { get; set; } = true;

        public string CurrentGameFriendlyName { get; set; } = string.Empty;
    }
}
