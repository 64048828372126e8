/*
 * Plain bindable record of a profile's LCD settings whose auto-properties raise no change
 * notifications; a new profile starts on, at brightness 100 and rotation 0, with the setting
 * display shown.
 */
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDProfileSetting : BindableBase
    {
        public string LCDCurrentModeId { get; set; } = string.Empty;

        public int LCDRotation { get; set; }

        public bool LCDOnOff { get; set; } = true;

        public int LCDBrightness { get; set; } = 100;

        public bool LCDDisplayCurrentGame { get; set; } = false;

        public bool LCDDisplayOGHEvent { get; set; } = false;

        public bool LCDDisplayShowSetting { get; set; } = true;

        public LCDProfileSetting() { }
    }
}
