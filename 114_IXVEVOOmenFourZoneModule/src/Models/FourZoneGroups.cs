/*
 * Wraps an observable collection of zone menu items; the constructor leaves it null.
 */
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.FourZoneModule.Models
{
    public class FourZoneGroups
    {
        public ObservableCollection<FourZoneMenuItem> ZoneButtonCollection { get; set; }
        public FourZoneGroups()
        {
        }
    }
}
