/*
 * A Prism event whose payload is a Prism dialog ButtonResult value.
 */
using Prism.Events;
using Prism.Services.Dialogs;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class GFNRedirectionAlertClosedEvent : PubSubEvent<ButtonResult>
    {
    }
}
