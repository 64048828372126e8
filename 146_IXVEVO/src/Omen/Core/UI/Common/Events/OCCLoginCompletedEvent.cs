using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Published by the main window once a sign-in started in the application has finished.
    /// </summary>
    public class OCCLoginCompletedEvent : PubSubEvent<OccLoginCompletedEventyPayload>
    {
    }

    public class OccLoginCompletedEventyPayload
    {
        public bool Success { get; set; }

        public string InitiatingControl { get; set; }
    }
}
