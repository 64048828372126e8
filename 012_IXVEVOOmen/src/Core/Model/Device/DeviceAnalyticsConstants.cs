/*
 * Holds fixed name strings as static readonly fields, one per platform code name. The class has no
 * behaviour, and its constructor does nothing.
 */
namespace IXVEVO.Omen.Core.Model.Device
{
    public class DeviceAnalyticsConstants
    {
        public DeviceAnalyticsConstants() { }

        /// <summary>
        /// Several fields share a value, so a string alone cannot tell which platform produced it.
        /// This field and the next are equal, the two 17_Laptop fields match each other, and five
        /// laptop fields below hold the same 15_Laptop string.
        /// </summary>
        public static readonly string _omenDesktopHurricaineName = "OMEN_Desktop";
        public static readonly string _omenDesktopOrisaIaName = "OMEN_Desktop";
        public static readonly string _omenDesktopPerseusName = "OMEN_X_Compact_Desktop";
        public static readonly string _omenDesktopTracerName = "OMEN_Obelisk";
        public static readonly string _omenDesktopTyphonName = "OMEN_X_Desktop";
        public static readonly string _omenLaptopDragonsName = "OMEN_X_17_Laptop";
        public static readonly string _omenLaptopDrxName = "OMEN_X_25_Laptop";
        public static readonly string _omenLaptopGamoraName = "OMEN_15_Laptop";
        public static readonly string _omenLaptopMarlinsName = "OMEN_17_Laptop";
        public static readonly string _omenLaptopMilosName = "OMEN_15_Laptop";
        public static readonly string _omenLaptopPiratesName = "OMEN_15_Laptop";
        public static readonly string _omenLaptopSantoriniName = "OMEN_17_Laptop";
        public static readonly string _omenLaptopStarmadeName = "OMEN_15_Laptop";
        public static readonly string _omenLaptopValkyrieName = "OMEN_15_Laptop";
        /// <summary>
        /// The Pavilion fields follow the same many-to-one pattern: the Cyprus and Duskers fields
        /// hold identical strings.
        /// </summary>
        public static readonly string _pavilionDesktopHolmesName = "HP_Pavilion_Gaming_Desktop";
        public static readonly string _pavilionLaptopCyprusName = "HP_Pavilion_Gaming_15_Laptop";
        public static readonly string _pavilionLaptopDuskersName = "HP_Pavilion_Gaming_15_Laptop";
        public static readonly string _pavilionLaptopMallorcaName = "HP_Pavilion_Gaming_17_Laptop";
        public static readonly string _pavilionLaptopNimbatusName = "HP_Pavilion_Gaming_16_Laptop";
    }
}
