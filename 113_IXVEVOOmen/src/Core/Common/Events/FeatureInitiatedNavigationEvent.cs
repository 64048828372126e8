namespace IXVEVO.Omen.Core.Common.Events
{
    /// <summary>
    /// Asks the shell to navigate to a feature's view
    /// </summary>
    public class FeatureInitiatedNavigationEvent : OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>
    {
    }
}
