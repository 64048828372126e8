/*
 * Boolean registry-value accessors: get-or-create and set for an OmenAI global toggle, and
 * get-or-create for a tooltip-shown value.
 */
namespace IXVEVO.Omen.Features.Services.Games.Common.Utils
{
    public interface IOmenAIToggleHelper
    {
        bool GetOrCreateOmenAIGlobalToggleRegistryKeyValue();
        void SetOmenAIGlobalToggleRegistryKeyValue(bool value);
        bool GetOrCreateOmenAIToggleInfoTooltipShownRegistryKeyValue();
    }
}
