/*
 * Install-flow screens; Install, Cancel and Error take the values 1, 2 and 3.
 */
namespace IXVEVO.Omen.OmenCommandCenterBackground.Enums
{
    public enum OasisInstallScreen
    {
        Default = 0,
        Install,
        Cancel,
        Error
    }
}
