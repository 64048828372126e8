/*
 * Pairs a third-party accessory type with lists of vendor ID and product ID strings.
 */
using System.Collections.Generic;
using IXVEVO.Omen.Core.Model.Device.Enums;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public struct ThirdPartyAccessory
    {
        public ThirdPartyAccessoryType Type { get; set; }

        public List<string> VID { get; set; }

        public List<string> PID { get; set; }
    }
}
