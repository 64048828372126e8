/*
 * Carries two int indices, PriorityIdx and AdapterIdx, as one value-type request.
 */
namespace Ixvevo.Bridge.Client.SDKs.NetworkBoosterSDK.JsonObjects
{
    public struct MappingRequest
    {
        public int PriorityIdx { get; set; }
        public int AdapterIdx { get; set; }
    }
}
