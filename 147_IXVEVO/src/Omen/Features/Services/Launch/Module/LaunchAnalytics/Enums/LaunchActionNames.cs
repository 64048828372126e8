/*
 * Analytics action names; callers send the member name through ToString.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.LaunchAnalytics.Enums;

internal enum LaunchActionNames
{
	HeroCardLoaded = 3,
	DynamicCardLoaded = 4,
	HeroCardClicked = 5,
    DynamicCardClicked = 6
}
