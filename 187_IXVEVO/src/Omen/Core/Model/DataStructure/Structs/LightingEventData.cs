namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
    using Enums;

    /// <summary>
    /// Lighting change published to the light sync subscribers: the mode and what goes with it.
    /// </summary>
    public class LightingEventData
    {
        public LightingMode Mode { get; set; }

        public object Data { get; set; }
    }
}
