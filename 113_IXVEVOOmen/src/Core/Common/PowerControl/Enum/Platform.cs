namespace IXVEVO.Omen.Core.Common.PowerControl.Enum
{
    /// <summary>
    /// Platform enumeration.
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Platform Gamora_11th
        /// </summary>
        Gamora11 = 0,
        
        /// <summary>
        /// Platform Tracer_10th
        /// </summary>
        Tracer10 = 1,
        
        /// <summary>
        /// Platform Cybug
        /// </summary>
        Cybug = 2,
        
        /// <summary>
        /// Platform Starmade
        /// </summary>
        Starmade = 3,
        
        /// <summary>
        /// Platform Hendricks
        /// </summary>
        Hendricks = 4,
        
        /// <summary>
        /// Platform Nolet
        /// </summary>
        Nolet = 5,
    }
}
