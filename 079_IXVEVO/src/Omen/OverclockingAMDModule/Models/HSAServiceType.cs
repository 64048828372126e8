/*
 * None is explicitly 0; SYSINFO and OMEN follow as 1 and 2.
 */
namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public enum HSAServiceType
    {
        None=0,
        SYSINFO,
        OMEN
    }
}
