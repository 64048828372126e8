/*
 * An empty public model class for the AMD CPU path, with no members.
 */
namespace IXVEVO.Omen.OMENOverclockingModule.CPUAMD.Models
{
    public class CPUAMDModel
    {
    }
}
