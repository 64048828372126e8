/*
 * Collects what a support view shows: the app version, the model string, the about-menu items, one
 * entry for the host platform and a list of display entries. Each add method sets
 * IsNeedToShowSupport, so the flag becomes true once a platform or display is added, and nothing
 * here clears it again. A display entry gets a tag only when its type is in a fixed table, while
 * the platform entry takes its tag from the system ID.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Features.Services.Supports.Module.Enums;
using IXVEVO.Omen.Features.Services.Supports.Module.Models;
using IXVEVO.Omen.Core.Model.Device.Models;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.Features.Services.Supports.Module.Events
{
    [Serializable]
    public class SupportEventArgs
    {
        /// <summary>
        /// Starts false and is set only by the two add methods below.
        /// </summary>
        public bool IsNeedToShowSupport;
        public string AppVersionStr = String.Empty;
        public ShowInfo PlatformData;
        public List<ShowInfo> DisplayData;
        public string ModelString = String.Empty;
        public Dictionary<AboutEnum, IMenuItem> AboutList = new Dictionary<AboutEnum, IMenuItem>();

        public SupportEventArgs()
        {
            DisplayData = new List<ShowInfo>();
        }

        /// <summary>
        /// Appends one display entry; the same type can be added more than once, since no duplicate
        /// check is made.
        /// </summary>
        public void AddDisplayData(DisplayProductEnum type, string name, string image)
        {
            IsNeedToShowSupport = true;
            // Rebuilt on every call; maps display types to tag text, so omen27q, for example,
            // yields the tag "omen 27q".
            Dictionary<DisplayProductEnum, string> typeWarranty = new Dictionary<DisplayProductEnum, string>
            {
                {DisplayProductEnum.x65, "x 65"},
                {DisplayProductEnum.omenx25f, "omen x 25f"},
                {DisplayProductEnum.omenx27, "omen x 27"},
                {DisplayProductEnum.omen27i, "omen 27i"},
                {DisplayProductEnum.omenx24c, "omen x 24c"},
                {DisplayProductEnum.x24ih, "x24ih"},
                {DisplayProductEnum.omen25i, "omen 25i"},
                {DisplayProductEnum.X27, "x27"},
                {DisplayProductEnum.x27q, "x27q"},
                {DisplayProductEnum.x32, "x32"},
                {DisplayProductEnum.x34, "x34"},
                {DisplayProductEnum.x27c, "x27c"},
                {DisplayProductEnum.x27qc, "x27qc"},
                {DisplayProductEnum.x32c, "x32c"},
                {DisplayProductEnum.omen27c, "omen 27c"},
                {DisplayProductEnum.omen27u, "omen 27u"},
                {DisplayProductEnum.omen24, "omen 24"},
                {DisplayProductEnum.omen27, "omen 27"},
                {DisplayProductEnum.omen27q, "omen 27q"},
                {DisplayProductEnum.omen32q, "omen 32q"},
                {DisplayProductEnum.omen32c, "omen 32c"},
                {DisplayProductEnum.omen34c, "omen 34c"},
                {DisplayProductEnum.omen27s, "omen 27s"},
                {DisplayProductEnum.omen27qs, "omen 27qs"},
                {DisplayProductEnum.omen27k, "omen 27k"},
                {DisplayProductEnum.omentranscend32, "omen transcend 32"},
                {DisplayProductEnum.omen27qz, "omen 27qz"},
            };

            ShowInfo info = new ShowInfo
            {
                Type = type,
                Name = name,
                ImagePath = image,
            };
            // Types missing from the table get no TagString assignment here.
            if (typeWarranty.ContainsKey(type))
            {
                info.TagString = typeWarranty[type];
            }
            DisplayData.Add(info);
        }


        /// <summary>
        /// Replaces any earlier platform entry, so only the last call is kept; type None marks it
        /// as the platform rather than a display.
        /// </summary>
        public void AddPlatformData(string name, string image)
        {
            IsNeedToShowSupport = true;
            PlatformData = new ShowInfo();
            PlatformData.ImagePath = image;
            PlatformData.Name = name;
            PlatformData.TagString = DeviceModel.ThisSystemID;
            PlatformData.Type = DisplayProductEnum.None;
        }
    }
}
