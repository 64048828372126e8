/*
 * A Prism event with no payload; subscribers learn only that it was published.
 */
using Prism.Events;

namespace IXVEVO.Omen.Application.Foreground.App.Events
{
    internal sealed class RestartApplicationEvent : PubSubEvent {}
}
