/*
 * Event that carries the whole list of CPU info rows to its subscribers.
 */
using System.Collections.ObjectModel;
using Prism.Events;

namespace IXVEVO.Omen.OverclockingAMDModule.Models
{
    public class CPUInfoUpdateEvent : OverclockingSelectEvent<ObservableCollection<CPUInfoMenuItem>>
    {
    }
}
