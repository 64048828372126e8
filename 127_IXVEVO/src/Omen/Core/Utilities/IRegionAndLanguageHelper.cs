/*
 * Returns the system's country code as a string.
 */
namespace IXVEVO.Omen.Core.Utilities
{
    public interface IRegionAndLanguageHelper
    {
        string GetSystemCountryCode();
    }
}
