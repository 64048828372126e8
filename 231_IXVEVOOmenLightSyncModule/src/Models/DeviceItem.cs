/*
 * Menu item for one tile in the light sync group view, carrying its item kind, image size, hover
 * image and click command.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.LightSyncModule.Enums;
using Prism.Commands;

namespace IXVEVO.Omen.LightSyncModule.Models
{
    public class DeviceItem : MenuItem
    {
        public string DeviceType { get; set; }

        public ItemType Type { get; set; }

        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// True for real hardware tiles, and false for the add-device tile and for Dummy
        /// placeholders.
        /// </summary>
        public bool IsDevice
        {
            get
            {
                return Type != ItemType.AddDevice && Type != ItemType.Dummy;
            }
        }

        public string ImageHover { get; set; }

        public DelegateCommand<object> Click { get; set; }

    }
}
