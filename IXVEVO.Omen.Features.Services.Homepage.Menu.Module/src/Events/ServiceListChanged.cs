using System.Collections.ObjectModel;
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using Prism.Events;

namespace IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Events
{
    /// <summary>
    /// Published with the current list of services of the left navigation whenever it changes.
    /// </summary>
    public sealed class ServiceListChanged : PubSubEvent<ObservableCollection<MultilevelMenuItem>> { }
}
