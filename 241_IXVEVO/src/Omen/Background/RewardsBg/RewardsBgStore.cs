/*
 * Exposes four override settings on top of the shared store, each paired with a string constant
 * whose text matches the property name; as written, every getter returns zero or false and every
 * setter discards the value given.
 */
namespace IXVEVO.Omen.Background.RewardsBg;

using IXVEVO.Omen.Core.Model.Device;
using IXVEVO.Omen.Core.Utilities;

internal class RewardsBgStore : OCCCommonStore
{
    internal const string REWARDS_LONGITUDE_OVERRIDE = @"RewardsLongitudeOverride";
    internal const string REWARDS_LATITUDE_OVERRIDE = @"RewardsLatitudeOverride";
    internal const string REWARDS_CONFIG_OVERRIDE = @"RewardsConfigOverride";
    internal const string DEVICE_CHECK_OVERRIDE = "DeviceCheckOverride";

    public RewardsBgStore()
    {
    }

    /// <summary>
    /// Always reads 0 and ignores assignments, so the constant above has no effect through this
    /// property.
    /// </summary>
    public float RewardsLongitudeOverride
    {
        get => 0f;
        set { }
    }

    public float RewardsLatitudeOverride
    {
        get => 0f;
        set { }
    }

    public int RewardsConfigOverride
    {
        get => 0;
        set { }
    }

    /// <summary>
    /// Always reads false and ignores assignments, like the other three overrides.
    /// </summary>
    public bool DeviceCheckOverride
    {
	get => false;
	set {}
    }
}
