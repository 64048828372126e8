/*
 * A two-state flag saying whether rewards are supported or unsupported.
 */
namespace IXVEVO.Omen.GameLauncher.Enums;

public enum RewardsSupportStatus
{
    Supported,
    Unsupported
}
