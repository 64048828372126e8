namespace IXVEVO.Omen.FourZoneModule.Models
{
    /// <summary>
    /// Stores the button event type and extended message.
    /// </summary>
    public struct ZoneButtonEventObject
    {
        /// <summary>
        /// Contains the FourZoneConsts.ZoneButtonEventType for zone button event type.
        /// </summary>
        public FourZoneConsts.ZoneButtonEventType Type;

        /// <summary>
        /// Contains the additional information for zone button event message.
        /// </summary>
        public object Data;
    }
}
