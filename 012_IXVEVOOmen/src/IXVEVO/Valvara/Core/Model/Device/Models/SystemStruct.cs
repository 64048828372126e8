/*
 * Value type pairing a SystemId string with a HashSet named OCCPU.
 */
namespace IXVEVO.Omen.Core.Model.Device.Models
{
    using System.Collections.Generic;
    
    public struct SystemStruct
    {
        public string SystemId { get; set; }

        public HashSet<string> OCCPU { get; set; }
    }
}
