/*
 * Constants for this assembly. Because they are const, their values are inlined into the code that
 * uses them.
 */
namespace IXVEVO.Omen.Features.Services.Homepage.Prime.Module.Models
{
    internal class PrimeConstants
    {
        public const string AppLaunch = "Launch";
        public const string ModuleLoaded = "ModuleLoaded";
        public const string BackendProcess = "BackendProcess";
        public const int HitValue = 1;
    }
}
