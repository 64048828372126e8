/*
 * A contract with one bool getter and one bool setter for a boost-all setting.
 */
namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    public interface IBoostService
    {
        bool GetOrCreateBoostAllRegistryKeyValue();
        void SetBoostAllRegistryKeyValue(bool value);
    }
}
