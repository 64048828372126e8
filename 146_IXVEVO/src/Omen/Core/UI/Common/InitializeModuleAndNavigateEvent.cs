using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common;

/// <summary>
/// Asks the shell to load the module of a view and navigate the region to it.
/// </summary>
public class InitializeModuleAndNavigateEvent : PubSubEvent<InitializeModuleAndNavigateEventData>
{
}
