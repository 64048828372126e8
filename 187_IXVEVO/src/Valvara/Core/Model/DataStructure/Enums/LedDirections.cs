namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    /// <summary>
    /// Defines LED directions.
    /// </summary>
    public enum LedDirections
    {
        /// <summary>
        /// None comes last in the source but has the value -1, so the directions keep the values
        /// 0–7.
        /// </summary>
        DIRECTION_OUTWARD = 0,
        DIRECTION_INWARD,
        DIRECTION_RIGHT_TO_LEFT,
        DIRECTION_LEFT_TO_RIGHT,
        DIRECTION_UP,
        DIRECTION_DOWN,
        DIRECTION_CLOCKWISE,
        DIRECTION_COUNTER_CLOCKWISE,

        // Fan-tower direction of 099 SnowballLightingBg; value follows on.
        Tower = 8,

        None = -1,
        Clockwise = DIRECTION_CLOCKWISE,
        CounterClockwise = DIRECTION_COUNTER_CLOCKWISE,
        Down = DIRECTION_DOWN,
        Inwards = DIRECTION_INWARD,
        Left = DIRECTION_RIGHT_TO_LEFT,
        Outwards = DIRECTION_OUTWARD,
        Right = DIRECTION_LEFT_TO_RIGHT,
        Up = DIRECTION_UP,
        // Directions 200 ArticunoLightingModule names that no other file holds; values follow on from Tower.
        Diagonal = 9, // value not given by any file; check on hardware
        LEFT_TO_RIGHT_RIGHT_TO_LEFT = 10, // value not given by any file; check on hardware
    };
}
