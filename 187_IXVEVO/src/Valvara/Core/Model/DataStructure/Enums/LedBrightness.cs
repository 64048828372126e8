namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum LEDBrightnessLevel
    {
        /// <summary>
        /// These values are percentages. Level_0 to Level_3 in the second enum are plain levels.
        /// </summary>
        Brightness_25 = 25,
        Brightness_50 = 50,
        Brightness_75 = 75,
        Brightness_100 = 100
    };

    public enum LEDBrightnessLevelUnidentified 
    {
        Level_0 = 0,
        Level_1 = 1,
        Level_2 = 2,
        Level_3 = 3,
    };
}
