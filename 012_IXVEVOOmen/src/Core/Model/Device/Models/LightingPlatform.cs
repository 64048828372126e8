/*
 * A plain data holder for a lighting platform's device list, firmware version and SpNumber string.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Model.Device.Models
{
    public class LightingPlatform
    {
        public List<string> Device { get; set; }
        public string FwVersion { get; set; }
        public string SpNumber { get; set; }       
    }
}
