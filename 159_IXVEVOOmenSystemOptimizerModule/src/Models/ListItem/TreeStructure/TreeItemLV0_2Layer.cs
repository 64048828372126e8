/*
 * Top-level node of a two-level tree whose children are leaves. It works like TreeItemLV0: a
 * checked or unchecked value cascades to the leaves and runs TreeParendSelectChangeCommand, and
 * sizes and counts are summed from the children. Null stays as the partly checked state and does
 * not cascade.
 */
using System.Windows;
using System.Collections.ObjectModel;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using log4net;
using Prism.Commands;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class TreeItemLV0_2Layer : CleanItem
    {
        private ObservableCollection<CleanItem> _listData_LV1;

        public override bool? IsItemChecked
        {
            get { return _isItemChecked; }
            set
            {
                // Returning early on an unchanged value keeps the cascade and the command from
                // repeating.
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
        public ObservableCollection<CleanItem> ListData_LV1
        {
            get { return _listData_LV1; }
            set
            {
                SetProperty(ref _listData_LV1, value, nameof(ListData_LV1));
            }
        }

        public TreeItemLV0_2Layer()
            :base()
        {
            ListData_LV1 = new ObservableCollection<CleanItem>();
            IsLeaf = false;
        }

        public override void ParentStatusChange(bool isChecked)
        {
            // Unlike TreeItemLV0, this method does not flag the children, and the command receives
            // this node's ItemId.
            foreach (var item in ListData_LV1)
            {
                item.IsItemChecked = isChecked;
            }

            if (IgnoreResentComamnd) return;
            if (TreeParendSelectChangeCommand != null) TreeParendSelectChangeCommand.Execute(ItemId);
        }

        public override int GetSubItemCount()
        {
            int nSubCount_LV0 = 0;
            foreach (var item in ListData_LV1)
            {
                nSubCount_LV0 += item.GetSubItemCount();
            }
            return nSubCount_LV0;
        }

        /// <summary>
        /// There is no empty-list check: a node with no children stores a size built from 0,
        /// whereas TreeItemLV1 keeps its own size.
        /// </summary>
        public override long GetChildsSize()
        {
            if (IsLeaf) return Size.ActualSize;
            long lSize = 0;
            foreach (var item in ListData_LV1)
            {
                lSize += item.GetChildsSize();
            }
            Size = SizeCaculateUtility.ConvertSizePresent(lSize, 2);
            StrMemoryUsage = Size.ShowString;
            return Size.ActualSize;
        }
    }
}
