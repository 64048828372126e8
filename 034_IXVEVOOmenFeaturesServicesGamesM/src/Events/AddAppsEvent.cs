/*
 * A Prism event with no payload; subscribers receive only the notification itself.
 */
using IXVEVO.Omen.Features.Services.Games.Module.Models;
using Prism.Events;
using IXVEVO.Omen.Features.Services.Games.Module.Enums;

namespace IXVEVO.Omen.Features.Services.Games.Module.Events
{
    public class AddAppsEvent : PubSubEvent
    {
    }
}
