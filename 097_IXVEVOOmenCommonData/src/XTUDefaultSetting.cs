/*
 * Holds one entry of the embedded JSON that OcUtility deserialises, with one Platform per entry.
 * OcUtility copies the suffixed variants into CoreRatio, CacheRatio and ActiveCores according to
 * the CPU model. Fields missing from the JSON stay 0 or null.
 */
namespace IXVEVO.Omen.CommonData
{
    using IXVEVO.Omen.Core.Model.Device.Models;
    using DeviceEnums = IXVEVO.Omen.Core.Model.Device.Models.DeviceEnums;
    using System.Collections.Generic;

    public class XTUDefaultSetting
    {
        public DeviceEnums.DeviceType Platform;

        public int CoreRatio;

        public int CoreRatio_h;

        public int CoreRatioI9;

        public int CacheRatio;

        public int CoreRatio_i5k;

        public int CacheRatio_i5k;

        public int CoreRatio_i7k;

        public int CacheRatio_i7k;

        public int CoreRatio_i9k;

        public int CacheRatio_i9k;

        public List<int> ActiveCores_i5k;

        public List<int> ActiveCores_i7k;

        public List<int> ActiveCores_i9k;

        public List<int> ActiveCores;
    }
}
