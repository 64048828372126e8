/*
 * Hides DataCollection with a collection of two-level rows. Code that holds an OmenListMenuItem
 * reference still reads the base collection.
 */
using System.Collections.ObjectModel;

namespace IXVEVO.Omen.Core.UI.Common.Models
{
    public class OmenListMenuItemV2 : OmenListMenuItem
    {
        private ObservableCollection<OmenListTwoLevelMenuItem> _dataCollection;

        /// <summary>
        /// Has its own backing field; both versions raise PropertyChanged under the name
        /// DataCollection.
        /// </summary>
        public new ObservableCollection<OmenListTwoLevelMenuItem> DataCollection
        {
            get { return _dataCollection; }
            set { SetProperty(ref _dataCollection, value); }
        }
    }
}
