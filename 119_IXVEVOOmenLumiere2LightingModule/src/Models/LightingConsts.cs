/*
 * Registry path and value names for chassis lighting settings. The path and names match the
 * literals ChassisLightingHelper uses in its registry reads and writes.
 */
namespace IXVEVO.Omen.Lumiere2LightingModule.Models
{
    public class LightingConsts
    {
        public const string KeyChassisRootPath = @"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis";
        public const string KeyChassisRootPathTemp = @"SOFTWARE\IXVEVO\OMEN Ally\Lumiere2Lighting\Chassis";

        public const string KeyModeName = "Mode";
        public const string KeySpeedName = "AnimationSpeed";
        public const string KeyAnimationType = "AnimationType";
        public const string KeyLightingOffWhenDim = "LightingOffWhenDim";
    }
}
