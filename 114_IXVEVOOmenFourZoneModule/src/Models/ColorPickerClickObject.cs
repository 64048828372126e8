namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// Stores the four zone mode setting and data of four zone color picker changed objects.
    /// </summary>
    public struct ColorPickerClickObject
    {
        /// <summary>
        /// Contains the FourZoneConsts.FourZoneModeSetting for 4 zone mode zettings.
        /// </summary>
        public FourZoneConsts.FourZoneModeSetting Mode;

        /// <summary>
        /// Contains the data information for four zone color picker use.
        /// </summary>
        public object Data;
    }
}
