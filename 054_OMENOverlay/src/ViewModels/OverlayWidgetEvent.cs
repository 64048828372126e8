/*
 * Declares a pub-sub event type whose payload is an observable collection of OverlayWidget items.
 */
using System.Collections.ObjectModel;
using IXVEVO.Omen.Core.Common.Events;
using OMENOverlayLib.Models;

namespace OMENOverlay.ViewModels
{
    internal sealed class OverlayWidgetEvent : OmenPubSubEventBase<OverlayWidgetEvent, ObservableCollection<OverlayWidget>>
    {
    }
}
