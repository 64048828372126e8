/*
 * Top level of the three-level cleanup tree: it holds middle-level groups, and each group holds
 * leaves. Checking or unchecking this node cascades down through ParentStatusChange and runs its
 * own TreeParendSelectChangeCommand once. GetChildsSize and GetSubItemCount aggregate upward from
 * the leaves. Each AddGamePlatform method appends a group for one game platform with a single
 * download-cache leaf. It then registers that leaf in a caller-owned table keyed by the leaf's
 * ItemId, so the caller can reach leaves directly.
 */
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using log4net;
using Prism.Commands;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;

namespace IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure
{
    public class TreeItemLV0 : CleanItem
    {
        /// <summary>
        /// Public field that starts true and is set true again whenever a platform group is added.
        /// </summary>
        public bool IsEnable= true;
        private ObservableCollection<TreeItemLV1> _listData_LV1;
        /// <summary>
        /// The group's ItemId comes from GamePlatforms, while the leaf's ItemId and ParentCategory
        /// come from SystemCleanup2 names. Each platform can go into a given table only once:
        /// repeating the call makes Dictionary.Add throw ArgumentException, and by then the group
        /// has already been appended to ListData_LV1.
        /// </summary>
        public void AddGamePlatform_Steam(DelegateCommand<string> lv1_Click, string lv1_icon, ref Dictionary<string, CleanItem> leafTable)
        {
            var uiData = new TreeItemLV1
            {
                ItemId = GamePlatforms.SteamPlatform.ToString(),
                MenuName = "STEAM",
                TreeParendSelectChangeCommand = lv1_Click,
                StrIcon = lv1_icon
            };

            var leafData = new CleanItem
            {
                ItemId = SystemCleanup2.GamePlatforms_Steam_DownloadCache.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_4_1_Download_Cache,
                ParentCategory = SystemCleanup2.GamePlatforms_Steam.ToString(),
            };
            uiData.ListData_LV2.Add(leafData);
            ListData_LV1.Add(uiData);

            IsEnable = true;
            leafTable.Add(leafData.ItemId, leafData);
        }

        /// <summary>
        /// Same steps as the Steam method, for the Battle.net group and its download-cache leaf.
        /// </summary>
        public void AddGamePlatform_Battlenet(DelegateCommand<string> lv1_Click, string lv1_icon, ref Dictionary<string, CleanItem> leafTable)
        {
            var uiData = new TreeItemLV1
            {
                ItemId = GamePlatforms.BattlenetPlatform.ToString(),
                MenuName = "Battle.net",
                TreeParendSelectChangeCommand = lv1_Click,
                StrIcon = lv1_icon
            };

            var leafData = new CleanItem
            {
                ItemId = SystemCleanup2.GamePlatforms_Battlenet_DownloadCache.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_4_1_Download_Cache,
                ParentCategory = SystemCleanup2.GamePlatforms_Battlenet.ToString(),
            };
            uiData.ListData_LV2.Add(leafData);
            ListData_LV1.Add(uiData);

            IsEnable = true;
            leafTable.Add(leafData.ItemId, leafData);
        }

        public void AddGamePlatform_Origin(DelegateCommand<string> lv1_Click, string lv1_icon, ref Dictionary<string, CleanItem> leafTable)
        {
            var uiData = new TreeItemLV1
            {
                ItemId = GamePlatforms.OriginPlatform.ToString(),
                MenuName = "Origin",
                TreeParendSelectChangeCommand = lv1_Click,
                StrIcon = lv1_icon
            };

            var leafData = new CleanItem
            {
                ItemId = SystemCleanup2.GamePlatforms_Origin_DownloadCache.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_4_1_Download_Cache,
                ParentCategory = SystemCleanup2.GamePlatforms_Origin.ToString(),
            };
            uiData.ListData_LV2.Add(leafData);
            ListData_LV1.Add(uiData);

            IsEnable = true;
            leafTable.Add(leafData.ItemId, leafData);
        }

        public void AddGamePlatform_EpicGames(DelegateCommand<string> lv1_Click, string lv1_icon, ref Dictionary<string, CleanItem> leafTable)
        {
            var uiData = new TreeItemLV1
            {
                ItemId = GamePlatforms.EpicGamesPlatform.ToString(),
                MenuName = "EpicGames",
                TreeParendSelectChangeCommand = lv1_Click,
                StrIcon = lv1_icon
            };

            var leafData = new CleanItem
            {
                ItemId = SystemCleanup2.GamePlatforms_EpicGames_DownloadCache.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_4_1_Download_Cache,
                ParentCategory = SystemCleanup2.GamePlatforms_EpicGames.ToString(),
            };
            uiData.ListData_LV2.Add(leafData);
            ListData_LV1.Add(uiData);

            IsEnable = true;
            leafTable.Add(leafData.ItemId, leafData);
        }

        public override bool? IsItemChecked
        {
            get { return _isItemChecked; }
            set
            {
                // Returning on an unchanged value keeps repeated assignments from cascading and
                // running the command again.
                if (_isItemChecked == value)
                {
                    return;
                }
                SetProperty(ref _isItemChecked, value, nameof(IsItemChecked));
                // Null is the partly checked state: it is stored and raised, but no value is
                // pushed down to the groups.
                if (value == null) return;
                var status = IsItemChecked == true;
                ParentStatusChange(status);
            }
        }
        public ObservableCollection<TreeItemLV1> ListData_LV1
        {
            get { return _listData_LV1; }
            set
            {
                SetProperty(ref _listData_LV1, value, nameof(ListData_LV1));
            }
        }

        public TreeItemLV0()
            :base()
        {
            ListData_LV1 = new ObservableCollection<TreeItemLV1>();
            IsLeaf = false;
        }

        public override int GetSubItemCount()
        {
            int nSubCount_LV0 = 0;
            foreach (var item in ListData_LV1)
            {
                nSubCount_LV0+=item.GetSubItemCount();
            }
            return nSubCount_LV0;
        }

        public override void ParentStatusChange(bool isChecked)
        {
            

            // Each group's IgnoreResentComamnd is raised around the assignment, so the group skips
            // its own command. Example: checking a node with three groups runs a command once,
            // here, instead of four times.
            foreach(var item in ListData_LV1)
            {
                item.IgnoreResentComamnd = true;
                item.IsItemChecked = isChecked;
                item.IgnoreResentComamnd = false;
            }

            // If this node's own flag was set, the command is suppressed. Otherwise it runs with
            // an empty-string argument, while the lower levels pass their ItemId.
            if (IgnoreResentComamnd) return;
            if (TreeParendSelectChangeCommand != null) TreeParendSelectChangeCommand.Execute("");
            
        }

        /// <summary>
        /// Recomputes the size from the whole subtree and stores it on each non-leaf node it
        /// visits, which also refreshes Size and StrMemoryUsage along the way. An empty node gets a
        /// size built from 0.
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
