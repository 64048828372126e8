/*
 * Mutable struct grouping a DeviceType, two path strings, a raw byte array with its own size
 * field, and three int HPWMI values. Copies share the array.
 */
using IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;

namespace IXVEVO.Omen.Core.UI.Common.AttachedProperties
{
    public struct MacroPlatformInfo
    {
        public DeviceType Platform;
        public string RegProfilePath;
        public string RegMacrosPath;
        public byte[] bMacroKeyRawArray;
        public int MacroKeyBufferSize;

        public int HPWMICommand;
        public int HPWMICMDTypeSet;
        public int HPWMICMDTypeGet;
    }

}
