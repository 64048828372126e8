/*
 * Names the fan command codes as enum constants. Each constant's value matches the hex suffix in
 * its name. Most codes run from 0xC0 to 0xD5, with no members for 0xD1 and 0xD4, and two low codes
 * come after them.
 */
namespace SolveVia
{
    public enum FAN_CMD
    {
        TELNETEC_FANCMD_0xC0 = 0xC0,
        TELNETEC_FANCMD_0xC1 = 0xC1,
        TELNETEC_FANCMD_0xC2 = 0xC2,
        TELNETEC_FANCMD_0xC3 = 0xC3,
        TELNETEC_FANCMD_0xC4 = 0xC4,
        TELNETEC_FANCMD_0xC5 = 0xC5,
        TELNETEC_FANCMD_0xC6 = 0xC6,
        TELNETEC_FANCMD_0xC7 = 0xC7,
        TELNETEC_FANCMD_0xC8 = 0xC8,
        TELNETEC_FANCMD_0xC9 = 0xC9,
        TELNETEC_FANCMD_0xCA = 0xCA,
        TELNETEC_FANCMD_0xCB = 0xCB,
        TELNETEC_FANCMD_0xCC = 0xCC,
        TELNETEC_FANCMD_0xCD = 0xCD,
        TELNETEC_FANCMD_0xCE = 0xCE,
        TELNETEC_FANCMD_0xCF = 0xCF,
        TELNETEC_FANCMD_0xD0 = 0xD0,
        TELNETEC_FANCMD_0xD2 = 0xD2,
        TELNETEC_FANCMD_0xD3 = 0xD3,
        TELNETEC_FANCMD_0xD5 = 0xD5,

        /// <summary>
        /// These two low codes sit apart from the 0xC0–0xD5 block; their position in the list does
        /// not change their explicit values.
        /// </summary>
        TELNETEC_FANCMD_0x0B = 0x0B,
        TELNETEC_FANCMD_0x0C = 0x0C,
    }
}
