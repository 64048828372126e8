/*
 * Two pipe commands: ResetLighting is 0 and CheckSdkState is 1.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Enums
{
    public enum MemoryLightingPipeCommand
    {
        ResetLighting,
        CheckSdkState,
    }
}
