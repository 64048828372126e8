namespace IXVEVO.Omen.AccessoryPowerModule.Enums
{
    public enum ConnectionType
    {
        Wired,
        Wireless
    }

    /// <summary>
    /// Values 0 to 5 step through 20-percent levels, so 3 means 60 percent. -1 marks charging.
    /// </summary>
    public enum BatteryStatus
    {
        Charinging = -1,
        /// <summary>
        /// The battery level is 0 percent
        /// </summary>
        Non_Charging_0 = 0,

        /// <summary>
        /// The battery is 20 percent
        /// </summary>
        Non_Charging_20 = 1,

        /// <summary>
        /// The battery is 40 percent
        /// </summary>
        Non_Charging_40 = 2,

        /// <summary>
        /// The battery is 60 percent
        /// </summary>
        Non_Charging_60 = 3,

        /// <summary>
        /// The battery is is 80 percent
        /// </summary>
        Non_Charging_80 = 4,

        /// <summary>
        /// The battery is is 100 percent
        /// </summary>
        Non_Charging_100 = 5,
    }
}
