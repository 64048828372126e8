/*
 * Unsigned outcome codes: Success is 0, Fail 1, Existing 2.
 */
namespace GameBoosterLib.SystemOptimizer;

public enum SaveSettingsStatus : uint
{
	Success,
	Fail,
	Existing
}
