/*
 * Data-contract payload carrying one opt-out flag, serialized under the member name OptOut.
 */
using System.Runtime.Serialization;

namespace Ixvevo.Omen.SDKs.CylaNex.Internal.Providers
{
    [DataContract]
    internal sealed class SetGlobalOptOutRequest
    {
        [DataMember(Name = "OptOut")]
        public bool OptOut { get; set; }
    }
}
