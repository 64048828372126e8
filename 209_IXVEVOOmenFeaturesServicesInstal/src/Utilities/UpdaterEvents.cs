/*
 * Declares the Prism pub/sub events for the update flow. The start, retry-start and network-lost
 * events carry no payload. The progress event carries a double from the updater's progress
 * callback. The two finished events carry the final StoreUpdateState, one for a normal run and one
 * for a retry.
 */
using IXVEVO.Omen.StoreUpdater;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Install.Updater.Module.Utilities;

public class UpdateProgressStartEvent : PubSubEvent
{
    public UpdateProgressStartEvent()
    {
    }
}

public class UpdateProgressEvent : PubSubEvent<double>
{
    public UpdateProgressEvent()
    {
    }
}

public class UpdateFinishedEvent : PubSubEvent<StoreUpdateState>
{
    public UpdateFinishedEvent()
    {
    }
}

public class UpdateRetryStartEvent : PubSubEvent
{
    public UpdateRetryStartEvent()
    {
    }
}

public class UpdateRetryFinishedEvent : PubSubEvent<StoreUpdateState>
{
    public UpdateRetryFinishedEvent()
    {
    }
}

public class UpdateNetworkLostEvent : PubSubEvent
{
    public UpdateNetworkLostEvent()
    {
    }
}
