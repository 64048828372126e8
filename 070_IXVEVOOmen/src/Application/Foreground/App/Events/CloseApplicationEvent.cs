/*
 * A Prism event with no payload: publishing it signals subscribers but carries no data.
 */
using Prism.Events;

namespace IXVEVO.Omen.Application.Foreground.App.Events
{
    internal sealed class CloseApplicationEvent : PubSubEvent {}
}
