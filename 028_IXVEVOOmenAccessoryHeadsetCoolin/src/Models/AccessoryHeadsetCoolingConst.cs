/*
 * Holds the registry subkeys and value names for saved cooling settings, one subkey per headset
 * model, plus the vendor and product ids of the two headset models.
 */
namespace IXVEVO.Omen.AccessoryHeadsetCoolingModule.Models
{
    public class AccessoryHeadsetCoolingConst
    {
        public const string KeyAccHeadset = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadset";
        public const string KeyAccHeadsetZazu = "SOFTWARE\\IXVEVO\\OMEN Ally\\AccHeadsetZazu";

        /// <summary>
        /// Value names used under either subkey; the control model writes both as DWORDs.
        /// </summary>
        public const string LastCoolingLevel = "CoolingLevel";
        public const string LastCoolingEnable = "CoolingOnOff";

        public const int MindframeVID = 1008;
        public const int MindframePID = 10305;
        public const int ZazuVID = 1008;
        public const int ZazuPID = 12865;
    }
}
