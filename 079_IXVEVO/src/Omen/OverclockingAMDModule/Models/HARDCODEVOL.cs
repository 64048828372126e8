/*
 * Plain value struct holding multiplier and voltage bounds, a second set of bounds suffixed _BIOS,
 * some flags and a board ID string. A default instance has zero bounds, false flags and a null
 * string.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public struct HARDCODEVOL
    {
        public int Multipler_Max;

        public int Multipler_Min;

        public double Voltage_Max;

        public double Voltage_Min;

        public int SWDog_Time;

        public bool ShowMask;

        public bool WireFrame;

        public bool maskApplyRemind;

        public bool MaskTutorial;
        public int Multipler_Max_BIOS;

        public int Multipler_Min_BIOS;

        public double Voltage_Max_BIOS;

        public double Voltage_Min_BIOS;

        public string SystemBoardID;
    }
}
