/*
 * Names twelve mouse sensitivity levels, from 400 to 16000 DPI, numbered 0 to 11 in rising DPI
 * order.
 */
namespace IXVEVO.Omen.AccessoryMouseSettingModule.Enums
{
    public enum SensitivityDPI
    {
        DPI_400 = 0,
        DPI_800 = 1,
        DPI_1200 = 2,
        DPI_1800 = 3,
        DPI_2400 = 4,
        DPI_3600 = 5,
        DPI_4800 = 6,
        DPI_7200 = 7,
        DPI_9600 = 8,
        DPI_12000 = 9,
        DPI_14200 = 10,
        DPI_16000 = 11
    }
}
