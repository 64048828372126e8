/*
 * Widget-install view model that keeps only the services whose top-level menu name is LIGHT
 * STUDIO. It subscribes to the shared events when it is built. Each service-list change then
 * builds a new filtered collection, and assigning it also rebuilds the base class's collection
 * view.
 */
namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels;

using System.Collections.ObjectModel;

using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;

using System.Linq;

public class LightStudioWidgetViewModel : WidgetsInstallViewModel
{
    internal LightStudioWidgetViewModel()
    {
        SubscribeEventsHelper();
    }

    internal override void HandleWidgetChanges(ObservableCollection<MultilevelMenuItem> myServices)
    {
        // The comparison is exact and case-sensitive.
        WidgetMenuItemCollection = new ObservableCollection<MultilevelMenuItem>(myServices.Where(service => service.TopLevelMenuItem.MenuName == "LIGHT STUDIO"));
    }
}
