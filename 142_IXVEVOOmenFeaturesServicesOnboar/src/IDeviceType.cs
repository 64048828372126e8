/*
 * Exposes the two device-category flags that the welcome view model reads once.
 */
namespace IXVEVO.Omen.Features.Services.Onboarding.Welcome.Module
{
    public interface IDeviceType
    {
        bool IsOmen { get; }
        bool IsPavilionGaming { get; }
    }
}
