/*
 * Declares a pub-sub event type whose payload is a Visibility value.
 */
using System.Windows;
using IXVEVO.Omen.Core.Common.Events;

namespace IXVEVO.Omen.LCDDisplayModule.Events;

public class LoaderVisibilityChangedEvent : OmenPubSubEventBase<LoaderVisibilityChangedEvent, Visibility>
{
    public LoaderVisibilityChangedEvent()
    {
    }
}
