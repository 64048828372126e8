/*
 * Contract the factory returns; the factory has already called Initialize by then. The async
 * setters report success as a bool, and ErrorMessage holds failure text.
 */
using Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK.Common;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.SDKs.MemoryLightingSDK
{
    public interface IMemoryLightingHelper
    {
        bool Initialize();
        Task<bool> SetStaticColor(Color color, byte brightness);
        Task<bool> SetLightingOff();
        Task<bool> SetAnimationEffect(AnimationData data);
        string ErrorMessage { get; }
    }
}
