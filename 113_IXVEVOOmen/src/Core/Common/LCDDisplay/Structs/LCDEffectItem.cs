/*
 * Describes one LCD effect with its id, mode, source paths, monitor and clock settings, and
 * separate LCDEffectItemSetting lists for slide show, image, GIF and video media. The id
 * constructor also calls LCDDisplayUtility folder helpers for that id and keeps none of their
 * results. A normal item asks for source and current folders for Image, GIF and Video. A power-on
 * item asks for the power-on variants for Image and GIF only, then for the boot folder. The
 * parameterless constructor makes no folder calls.
 */
using IXVEVO.Omen.Core.Common.LCDDisplay.Enums;
using IXVEVO.Omen.Core.Common.LCDDisplay.Utilities;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.LCDDisplay.Structs
{
    [Serializable]
    public class LCDEffectItem : BindableBase
    {
        public string LCDEffectItemId { get; set; } = string.Empty;

        public string LCDEffectMode { get; set; } = string.Empty;

        /// <summary>
        /// Paths of the media currently shown; LCDConfiguredEffectItem and LCDPowerOnEffectItem
        /// take this same list instance as their CurrentPath.
        /// </summary>
        public List<string> LCDCurrentSourcePath { get; set; } = new List<string>();

        public List<string> SystemMonitorMode { get; set; } = new List<string>();

        public string SystemMonitorTheme { get; set; } = string.Empty;

        public string SystemMonitorDuration { get; set; } = "1";

        public string ClockTheme { get; set; } = string.Empty;

        public string SlideShowDuration { get; set; } = "1";

        /// <summary>
        /// The default of 25 matches the FPS default of the item types built from this one.
        /// </summary>
        public int LCDCurrentFPS { get; set; } = 25;

        public List<LCDEffectItemSetting> SlideShowList { get; set; } = new List<LCDEffectItemSetting>();
        public List<LCDEffectItemSetting> ImageList { get; set; } = new List<LCDEffectItemSetting>();
        public List<LCDEffectItemSetting> GIFList { get; set; } = new List<LCDEffectItemSetting>();
        public List<LCDEffectItemSetting> VideoList { get; set; } = new List<LCDEffectItemSetting>();

        public LCDEffectItem()
        {

        }

        public LCDEffectItem(string guid, bool isPowerOn = false)
        {
            LCDEffectItemId = guid;
            if (!isPowerOn)
            {
                LCDDisplayUtility.GetSourceFolder(LCDEffectItemId, Enums.LCDEffectMode.Image);
                LCDDisplayUtility.GetSourceFolder(LCDEffectItemId, Enums.LCDEffectMode.GIF);
                LCDDisplayUtility.GetSourceFolder(LCDEffectItemId, Enums.LCDEffectMode.Video);
                LCDDisplayUtility.GetCurrentFolder(LCDEffectItemId, Enums.LCDEffectMode.Image.ToString());
                LCDDisplayUtility.GetCurrentFolder(LCDEffectItemId, Enums.LCDEffectMode.GIF.ToString());
                LCDDisplayUtility.GetCurrentFolder(LCDEffectItemId, Enums.LCDEffectMode.Video.ToString());
            }
            else
            {
                LCDDisplayUtility.GetPowerOnSourceFolder(LCDEffectItemId, Enums.LCDEffectMode.Image);
                LCDDisplayUtility.GetPowerOnSourceFolder(LCDEffectItemId, Enums.LCDEffectMode.GIF);
                LCDDisplayUtility.GetPowerOnCurrentFolder(LCDEffectItemId, Enums.LCDEffectMode.Image.ToString());
                LCDDisplayUtility.GetPowerOnCurrentFolder(LCDEffectItemId, Enums.LCDEffectMode.GIF.ToString());

                LCDDisplayUtility.GetBootFolder();
            }
        }
    }
}
