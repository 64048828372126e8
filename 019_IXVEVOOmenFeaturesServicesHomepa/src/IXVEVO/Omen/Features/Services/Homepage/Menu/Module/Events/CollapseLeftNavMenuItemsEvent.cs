using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public sealed class CollapseLeftNavMenuItemsEvent : PubSubEvent { }
}
