/*
 * Middle level of the three-level cleanup tree, a group of leaf items. Setting a checked value
 * cascades to the leaves and runs TreeParendSelectChangeCommand with the group's ItemId, and size
 * is summed upward from the leaves. Null is stored as the partly checked state without cascading.
 */
using System.Windows;
using System.Collections.ObjectModel;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using log4net;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class TreeItemLV1:CleanItem
    {
        private ObservableCollection<CleanItem> _listData_LV2;

        public override bool? IsItemChecked
        {
            get { return _isItemChecked; }
            set
            {
                if (_isItemChecked == value)
                {
                    return;
                }
                SetProperty(ref _isItemChecked, value, nameof(IsItemChecked));
                if (value == null) return;
                var status = IsItemChecked == true;
                ParentStatusChange(status);
            }
        }
        public ObservableCollection<CleanItem> ListData_LV2
        {
            get { return _listData_LV2; }
            set
            {
                SetProperty(ref _listData_LV2, value, nameof(ListData_LV2));
            }
        }

        public TreeItemLV1()
            :base()
        {
            ListData_LV2 = new ObservableCollection<CleanItem>();
            IsLeaf = false;
        }
        /// <summary>
        /// Counts come only from the leaves' own GetSubItemCount, so an empty group counts 0.
        /// </summary>
        public override int GetSubItemCount()
        {
            int nSubCount_LV1 = 0;
            foreach (var item in ListData_LV2)
            {
                nSubCount_LV1 += item.GetSubItemCount();
            }
            return nSubCount_LV1;
        }
        public override void ParentStatusChange(bool isChecked)
        {
            foreach (var item in ListData_LV2)
            {
                item.IsItemChecked = isChecked;
            }

            // TreeItemLV0 sets this flag while cascading, so a group checked through its parent
            // stays silent and only the parent's command runs.
            if (IgnoreResentComamnd) return;
            if (TreeParendSelectChangeCommand != null) TreeParendSelectChangeCommand.Execute(ItemId);
        }
        public override long GetChildsSize()
        {
            // A group with no leaves returns its stored size unchanged, so a size set directly on
            // a leafless group, as SummaryTreeItemLV1 does, survives a recompute.
            if (IsLeaf ||ListData_LV2.Count==0) return Size.ActualSize;
            long lSize = 0;
            foreach(var item in ListData_LV2)
            {
                lSize += item.GetChildsSize();
            }
            Size = SizeCaculateUtility.ConvertSizePresent(lSize, 2);
            StrMemoryUsage = Size.ShowString;
            return Size.ActualSize;
        }
    }
}
