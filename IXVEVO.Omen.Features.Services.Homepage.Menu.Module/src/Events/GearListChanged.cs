using System.Collections.ObjectModel;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events
{
    /// <summary>
    /// Published with the current list of gear (devices and accessories) of the left navigation whenever it changes.
    /// </summary>
    public sealed class GearListChanged : PubSubEvent<ObservableCollection<MultilevelMenuItem>> { }
}
