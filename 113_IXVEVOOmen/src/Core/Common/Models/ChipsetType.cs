/*
 * Chipset vendor, Intel or AMD, with NonSupport as the default 0.
 */
namespace IXVEVO.Omen.Core.Common.Models
{
    public enum ChipsetType
    {
        NonSupport,
        Intel,
        AMD
    }
}
