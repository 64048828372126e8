/*
 * Event carrying a GamerHandlerSuggestionsResponse, published through the shared Omen pub-sub base
 * type.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Login.Management.ViewModels;

namespace IXVEVO.Omen.Features.Services.Login.Management.Events
{
    public class GamerHandleSuggestionsReturned : OmenPubSubEventBase<GamerHandleSuggestionsReturned, GamerHandlerSuggestionsResponse> { }

}
