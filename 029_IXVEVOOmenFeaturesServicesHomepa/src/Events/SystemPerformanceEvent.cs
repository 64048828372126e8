/*
 * Declares a pub-sub event type, parameterized by itself and an ObservableCollection of
 * SystemPerformanceMenuItem.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Features.Services.Homepage.Module.Models;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Events
{
    class SystemPerformanceEvent : OmenPubSubEventBase<SystemPerformanceEvent, ObservableCollection<SystemPerformanceMenuItem>> { }
}
