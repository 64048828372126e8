/*
 * Narrows the inherited widget menu collection to the services whose top-level menu name equals
 * the OASIS LIVE constant. Only code in the same assembly can construct it, because the
 * constructor is internal.
 */
using IXVEVO.Omen.Features.Services.Homepage.Menu.Module.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.Omen.Features.Services.Launch.Module.ViewModels
{
    public class OasisWidgetViewModel : WidgetsInstallViewModel
    {
        internal OasisWidgetViewModel()
        {
            SubscribeEventsHelper();
        }

        internal override void HandleWidgetChanges(ObservableCollection<MultilevelMenuItem> myServices)
        {
            // String equality is ordinal and case-sensitive, so a service named "Oasis Live" is
            // left out; an empty input yields an empty collection.
            WidgetMenuItemCollection = new ObservableCollection<MultilevelMenuItem>(myServices.Where(service => service.TopLevelMenuItem.MenuName == Constants.OasisLiveRegister.LIVE_MENU_ITEM_NAME));
        }
    }
}
