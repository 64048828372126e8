/*
 * Declares the one initialization check that overclocking view models expose.
 */
namespace IXVEVO.Omen.OverclockingModule.ViewModels
{
    public interface IOverclockingViewModel
    {
        bool InitalizeCheck();
    }
}
