/*
 * Two LED brightness scales. The first uses percent values 25 to 100 with Level_ aliases, plus
 * named levels coded 101 to 105. The second is a 0 to 3 scale whose Off, Low, Medium and High
 * alias levels 0 to 3.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum LEDBrightnessLevel
    {
        Brightness_25 = 25,
        Brightness_50 = 50,
        Brightness_75 = 75,
        Brightness_100 = 100,
        High = 101,
        Level_100 = Brightness_100,
        Level_25 = Brightness_25,
        Level_50 = Brightness_50,
        Level_75 = Brightness_75,
        Low = 102,
        Max = 103,
        Medium = 104,
        Off = 105,
    };

    public enum LEDBrightnessLevelUnidentified 
    {
        Level_0 = 0,
        Level_1 = 1,
        Level_2 = 2,
        Level_3 = 3,
        High = Level_3,
        Low = Level_1,
        Medium = Level_2,
        Off = Level_0,
    };
}
