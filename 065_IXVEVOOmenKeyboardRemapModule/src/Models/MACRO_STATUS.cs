/*
 * NONE is the zero member, so it is the default status.
 */
namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public enum MACRO_STATUS
    {
        NONE,
        SELECT,
        ASSIGNED
    }
}
