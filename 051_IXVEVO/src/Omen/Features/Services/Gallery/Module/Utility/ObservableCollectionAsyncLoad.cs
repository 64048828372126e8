using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.Utility
{
    /// <summary>
    /// Fills an ObservableCollection item by item on the UI dispatcher at background priority,
    /// so a long result list shows without blocking the window.
    /// </summary>
    public static class ObservableCollectionAsyncLoad
    {
        public static void Load<T>(ObservableCollection<T> collection, IList<T> items)
        {
            if (collection == null || items == null)
            {
                return;
            }
            collection.Clear();
            var dispatcher = Application.Current?.Dispatcher;
            foreach (var item in items)
            {
                if (dispatcher == null)
                {
                    collection.Add(item);
                }
                else
                {
                    var current = item;
                    dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => collection.Add(current)));
                }
            }
        }
    }
}
