/*
 * Lists the keyboard layout variants, each with a fixed integer code.
 */
namespace IXVEVO.Omen.KeyboardRemapModule.Enums
{

    public enum SKU
    {
        QWERTY = 0,
        QWERTZ = 1,
        AZERTYLM = 2
    }
}
