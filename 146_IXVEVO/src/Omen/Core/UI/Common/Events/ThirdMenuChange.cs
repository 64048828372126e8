using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Events;
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.Events
{
    /// <summary>
    /// Announces the third-level menu of the page now shown; null clears it.
    /// </summary>
    public class ThirdMenuChange : PubSubEvent<ObservableCollection<IMenuItem>>
    {
    }
}
