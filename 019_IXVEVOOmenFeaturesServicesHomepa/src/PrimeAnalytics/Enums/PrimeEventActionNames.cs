/*
 * Callers send the member name through ToString, so UserIconClicked is sent as text and 156 is
 * not.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.PrimeAnalytics.Enums
{
    public enum PrimeEventActionNames
    {
        UserIconClicked = 156
    }
}
