/*
 * Builds and drives the "system clean-up" checklist: a tree of Windows, browser/store and
 * game-platform cleanup targets. InitializeData reads the installed-target dictionary from
 * SystemCleanupAPI, creates tree nodes, and registers every checkable leaf in the inherited
 * LeafTable. It then applies either saved profile selections or DefaultList. Selection state lives
 * in LeafTable and is matched against strings of the form "ParentCategory|ItemId". Click handlers
 * recount selections, and the UpdateInfo overloads write scan sizes into the leaves.
 * GetCleanItems, GetSelectedSize and GetTotalSize read the same LeafTable, so InitializeData must
 * run before any of them return anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure;
using log4net;
using Prism.Commands;
using SystemCleanerLib.CommonUtilities;
using SystemCleanerLib.CleanupOptimizer;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    /// <summary>
    /// Tree-view variant of the cleaner list. Leaf bookkeeping and helpers such as UpdateReg,
    /// CalculateCheckCount and AddListItem come from SystemCleanerListViewModel.
    /// </summary>
    public class SystemCleanUpViewModel : SystemCleanerListViewModel
    {
        /// <summary>
        /// Windows temp-files group node. It is created fresh on each InitializeData call and is
        /// added to the tree only when the API dictionary contains System_WindowsTempFiles.
        /// </summary>
        private TreeItemLV1 tempfile;

        /// commands
        private DelegateCommand<string> _treeParendClickCommand;
        /// <summary>
        /// Created lazily on first access, so every node built in InitializeData receives the same
        /// command instance as its TreeParendSelectChangeCommand.
        /// </summary>
        public DelegateCommand<string> TreeParendClickCommand =>
            _treeParendClickCommand ?? (_treeParendClickCommand =
                new DelegateCommand<string>(TreeParentItemClick));

        /// <summary>
        /// Maps each browser or store app key to the child cleanup ids shown under it. Each of the
        /// four app keys handled in InitializeData's browser case has an entry here.
        /// </summary>
        private readonly Dictionary<SystemCleanup2, List<SystemCleanup2>> _convertTable_Browser = new Dictionary<
            SystemCleanup2, List<SystemCleanup2>>
        {
            {
                SystemCleanup2.Browser_Edge, new List<SystemCleanup2>
                {
                    SystemCleanup2.Browser_Edge_InternetCache,
                    SystemCleanup2.Browser_MicrosoftEdge_OtherSetting,
                    SystemCleanup2.Browser_Edge_Cookies, SystemCleanup2.Browser_Edge_History,
                    SystemCleanup2.Browser_Edge_SavedPassword,
                    SystemCleanup2.Browser_Edge_Session
                }
            },
            {
                SystemCleanup2.Browser_EdgeLegacy, new List<SystemCleanup2>
{
    SystemCleanup2.Browser_EdgeLegacy_InternetCache, SystemCleanup2.Browser_EdgeLegacy_DOMStorage, SystemCleanup2.Browser_EdgeLegacy_Cookies_etc, SystemCleanup2.Browser_EdgeLegacy_Hisotry, SystemCleanup2.Browser_EdgeLegacy_OtherData, SystemCleanup2.Browser_EdgeLegacy_Session
                }
            },
            {
                SystemCleanup2.Browser_Chrome, new List<SystemCleanup2>
                {
                    SystemCleanup2.Browser_GoogleChrome_DataAndCache_etc,
                    SystemCleanup2.Browser_Chrome_Cookies,
                    SystemCleanup2.Browser_Chrome_InternetCache,
                    SystemCleanup2.Browser_GoogleChrome_DataAndCache_OpenTabs_JSON
                }
            },
            {
                SystemCleanup2.MSStore, new List<SystemCleanup2>
                {
                    SystemCleanup2.MSStore_WindowsStoreTilesCache, SystemCleanup2.MSStore_WindowsStoreInstaller,
                    SystemCleanup2.MSStore_WindowsStoreCache
                }
            }
        };

        /// <summary>
        /// Display titles for the browser/store child ids. All 19 child ids listed in
        /// _convertTable_Browser have an entry, so the indexer lookup in InitializeData finds a
        /// title for each one. Several ids share the same resource string.
        /// </summary>
        private readonly Dictionary<SystemCleanup2, string> _convertTable_Browser_Title =
            new Dictionary<SystemCleanup2, string>
        {
            { SystemCleanup2.Browser_Edge_InternetCache, Properties.Resources.Text_Cleaner_System_item_3_2_Internet_Cache },
            { SystemCleanup2.Browser_MicrosoftEdge_OtherSetting, Properties.Resources.Text_Cleaner_System_item_3_6_Compact_Database },
            { SystemCleanup2.Browser_Edge_Cookies, Properties.Resources.Text_Cleaner_System_item_3_3_Cookies },
            { SystemCleanup2.Browser_Edge_History, Properties.Resources.Text_Cleaner_System_item_3_1_History },
            { SystemCleanup2.Browser_Edge_SavedPassword, Properties.Resources.Text_Cleaner_System_item_3_5_Save_Password },
            { SystemCleanup2.Browser_Edge_Session, Properties.Resources.Text_Cleaner_System_item_3_4_Session },
            { SystemCleanup2.Browser_EdgeLegacy_InternetCache, Properties.Resources.Text_Cleaner_System_item_3_2_Internet_Cache },
            { SystemCleanup2.Browser_EdgeLegacy_DOMStorage, Properties.Resources.Text_Cleaner_System_item_3_6_Compact_Database },
            { SystemCleanup2.Browser_EdgeLegacy_Cookies_etc, Properties.Resources.Text_Cleaner_System_item_3_3_Cookies },
            { SystemCleanup2.Browser_EdgeLegacy_Hisotry, Properties.Resources.Text_Cleaner_System_item_3_1_History },
            { SystemCleanup2.Browser_EdgeLegacy_OtherData, Properties.Resources.Text_Cleaner_System_item_3_4_Session },
            { SystemCleanup2.Browser_EdgeLegacy_Session, Properties.Resources.Text_Cleaner_System_item_3_5_Save_Password },
            { SystemCleanup2.Browser_Chrome_InternetCache, Properties.Resources.Text_Cleaner_System_item_3_2_Internet_Cache },
            { SystemCleanup2.Browser_GoogleChrome_DataAndCache_etc, Properties.Resources.Text_Cleaner_System_item_3_3_Cookies },
            { SystemCleanup2.Browser_Chrome_Cookies, Properties.Resources.Text_Cleaner_System_item_3_1_History },
            { SystemCleanup2.Browser_GoogleChrome_DataAndCache_OpenTabs_JSON, Properties.Resources.Text_Cleaner_System_item_3_4_Session },
            { SystemCleanup2.MSStore_WindowsStoreInstaller, Properties.Resources.Text_Cleaner_System_item_3_1_History },
            { SystemCleanup2.MSStore_WindowsStoreTilesCache, Properties.Resources.Text_Cleaner_System_item_3_3_Cookies },
            { SystemCleanup2.MSStore_WindowsStoreCache, Properties.Resources.Text_Cleaner_System_item_3_2_Internet_Cache }
        };

        /// <summary>
        /// Serves both as the title lookup and as the full list of children created under the
        /// temp-files node. Only seven of these ten ids appear in DefaultList, so the
        /// download-folder, downloaded-installers and recent-files entries start unchecked under
        /// defaults.
        /// </summary>
        private readonly Dictionary<SystemCleanup2, string> _convertTable_WindowsTempFiles =
            new Dictionary<SystemCleanup2, string>
        {
            { SystemCleanup2.System_WindowsTempFiles_SystemTempFiles,   Properties.Resources.Text_Cleaner_System_item_2_1_System_Temp_Files },
            { SystemCleanup2.System_WindowsTempFiles_InstallerTempFiles,   Properties.Resources.Text_Cleaner_System_item_2_2_Installer_Temp_Files },
            { SystemCleanup2.System_WindowsTempFiles_DefaultDownloadFolder,   Properties.Resources.Text_Cleaner_System_item_2_3_Default_Download_Folder },
            { SystemCleanup2.System_WindowsTempFiles_DownloadedInstallers,   Properties.Resources.Text_Cleaner_System_item_2_4_Download_Installers },
            { SystemCleanup2.System_WindowsTempFiles_RecentFiles,   Properties.Resources.Text_Cleaner_System_item_2_5_Recent_Files },
            { SystemCleanup2.System_WindowsTempFiles_ErrorReports,   Properties.Resources.Text_Cleaner_System_item_2_6_Error_Reports },
            { SystemCleanup2.System_WindowsTempFiles_SystemLogs,   Properties.Resources.Text_Cleaner_System_item_2_7_System_Logs },
            { SystemCleanup2.WindowsTempFiles_MSDRMWebCacheFiles,   Properties.Resources.Text_Cleaner_System_item_2_8_System_Cache },
            { SystemCleanup2.System_WindowsTempFiles_SystemLocalServices,   Properties.Resources.Text_Cleaner_System_item_2_9_System_Local_Services },
            { SystemCleanup2.WindowsTempFiles_NetworkTempFiles,   Properties.Resources.Text_Cleaner_System_item_2_10_System_Expired_Files },
        };

        /// <summary>
        /// Default selection keys, each built as "ParentCategory|ItemId" from enum names. For
        /// example, "System_WindowsTempFiles|System_WindowsTempFiles_SystemTempFiles". The parent
        /// part must equal the leaf's ParentCategory or ReloadProfileSettings will not match it.
        /// </summary>
        private List<string> DefaultList;

        /// <summary>
        /// Stores the model used later by ReloadProfileSettings to fetch profile data. It also sets
        /// the category key under which that data is looked up.
        /// </summary>
        public SystemCleanUpViewModel(ISystemOptimizerModel model)
        {
            // For Tool_CleanMemory and System_HPTempFiles the parent and item parts are identical,
            // because those leaves are created with ParentCategory equal to their own ItemId.
            DefaultList = new List<string>
            {
                SystemCleanup2.Tool_CleanMemory +"|"+ SystemCleanup2.Tool_CleanMemory,
                SystemCleanup2.System_HPTempFiles +"|"+ SystemCleanup2.System_HPTempFiles,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.System_WindowsTempFiles_SystemTempFiles,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.System_WindowsTempFiles_InstallerTempFiles,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.System_WindowsTempFiles_ErrorReports,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.System_WindowsTempFiles_SystemLogs,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.WindowsTempFiles_MSDRMWebCacheFiles,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.System_WindowsTempFiles_SystemLocalServices,
                SystemCleanup2.System_WindowsTempFiles +"|"+ SystemCleanup2.WindowsTempFiles_NetworkTempFiles
            };
            _model = model;
            _thisCategory = SystemCleanerCategory.SYSTEM_CLEAN_UP;

            IsTreeView = true;
        }

        /// <summary>
        /// Builds three top-level groups and fills them from the installed targets. It adds the
        /// groups to the list and then applies the stored or default selection.
        /// </summary>
        public override void InitializeData()
        {
            var lv0_windows = new TreeItemLV0()
            {
                ItemId = SystemCleanup2.MSWindows.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_1_System,
                TreeParendSelectChangeCommand = TreeParendClickCommand
            };

            // The game-platforms group starts disabled. Within this method only the
            // AddGamePlatform calls receive it, so whether it is added at the end depends on those
            // calls.
            var lv0_other = new TreeItemLV0()
            {
                IsEnable = false,
                ItemId = SystemCleanup2.GamePlatforms.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_4_Game_Platforms,
                TreeParendSelectChangeCommand = TreeParendClickCommand
            };

            var lv0_browserApp = new TreeItemLV0()
            {
                ItemId = SystemCleanup2.BrowserDataAndCache.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_3_Browser,
                TreeParendSelectChangeCommand = TreeParendClickCommand
            };

            // This group node is not put into LeafTable itself; only its CleanItem children are,
            // so selection and sizes are tracked per child.
            tempfile = new TreeItemLV1()
            {
                ItemId = SystemCleanup2.System_WindowsTempFiles.ToString(),
                ParentCategory = SystemCleanup2.MSWindows.ToString(),
                MenuName = Properties.Resources.Text_Cleaner_System_item_2_Windows_Temp_Files,
                TreeParendSelectChangeCommand = TreeParendClickCommand
            };

            // Dictionary keys that no switch case names are skipped without creating any node.
            foreach (var item in SystemCleanupAPI.GetSystemCleanupDictionary())
            {
                // Targets whose Info.IsInstall is false get no tree node and no LeafTable entry.
                if (!item.Value.Info.IsInstall)
                {
                    continue;
                }
                // Fallback icon used when the entry has no DisplayIcon.
                var iconUri = "pack://application:,,,/IXVEVO.Omen.SystemOptimizerModule;component/Assets/general-apps-icon.png";
                if (item.Value.Info.DisplayIcon != null)
                {
                    iconUri = item.Value.Info.DisplayIcon;
                    // Cuts anything after the first ".exe". For example, "C:\App\app.exe,0"
                    // becomes "C:\App\app.exe" (index of ".exe" plus its four characters). A path
                    // with no ".exe", or one starting with it, is kept unchanged.
                    if(!iconUri.EndsWith(".exe"))
                    {
                        var index = iconUri.IndexOf(".exe");
                        if (index > 0)
                        {
                            iconUri = iconUri.Substring(0, index+4);
                        }
                    }
                }

                switch (item.Key)
                {
                    case SystemCleanup2.Browser_Edge:
                    case SystemCleanup2.Browser_EdgeLegacy:
                    case SystemCleanup2.Browser_Chrome:
                    case SystemCleanup2.MSStore:
                        // The app node itself is not registered as a leaf. Only the child
                        // CleanItems below it go into LeafTable, each with ParentCategory set to
                        // the app's ItemId.
                        var browse = new TreeItemLV1()
                        {
                            ItemId =item.Key.ToString(),
                            MenuName = item.Value.Info.DisplayName,
                            StrIcon = iconUri,
                            TreeParendSelectChangeCommand = TreeParendClickCommand,
                            ParentCategory = SystemCleanup2.BrowserDataAndCache.ToString(),
                        };
                        if (_convertTable_Browser.ContainsKey(item.Key))
                        {
                            foreach (var citem in _convertTable_Browser[item.Key])
                            {
                                // Title comes from _convertTable_Browser_Title. The selection key
                                // becomes, for example, "Browser_Chrome|Browser_Chrome_Cookies".
                                var childitem = new CleanItem()
                                {
                                    ItemId = citem.ToString(),
                                    MenuName = _convertTable_Browser_Title[citem],
                                    ParentCategory = browse.ItemId
                                };
                                browse.ListData_LV2.Add(childitem);
                                // LeafTable is keyed by ItemId, so each child id must be unique
                                // across all groups.
                                LeafTable.Add(childitem.ItemId, childitem);
                            }
                        }
                        lv0_browserApp.ListData_LV1.Add(browse);
                        break;
                    case SystemCleanup2.Tool_CleanMemory:
                        // A single leaf at level 1: it has IsLeaf set, uses ItemClickCommand for
                        // toggling, and is registered in LeafTable directly rather than through
                        // children.
                        var ram = new TreeItemLV1()
                        {
                            ItemId = SystemCleanup2.Tool_CleanMemory.ToString(),
                            MenuName = Properties.Resources.Text_Cleaner_System_item_1_RecycleBin,
                            TreeParendSelectChangeCommand = TreeParendClickCommand,
                            MenuCommand = ItemClickCommand,
                            ParentCategory = SystemCleanup2.Tool_CleanMemory.ToString(),
                            IsLeaf = true,
                        };

                        lv0_windows.ListData_LV1.Add(ram);
                        LeafTable.Add(ram.ItemId, ram);
                        break;
                    case SystemCleanup2.System_HPTempFiles:
                        // Same single-leaf pattern as the memory item, placed under the Windows
                        // group.
                        var hp = new TreeItemLV1()
                        {
                            ItemId = SystemCleanup2.System_HPTempFiles.ToString(),
                            MenuName = "IXVEVO Temp Files",
                            TreeParendSelectChangeCommand = TreeParendClickCommand,
                            MenuCommand = ItemClickCommand,
                            ParentCategory = SystemCleanup2.System_HPTempFiles.ToString(),
                            IsLeaf = true,
                        };

                        lv0_windows.ListData_LV1.Add(hp);
                        LeafTable.Add(hp.ItemId, hp);
                        break;
                    case SystemCleanup2.GamePlatforms_Steam:
                        // LeafTable is passed by ref so the platform helper can register its own
                        // leaves in the shared table.
                        lv0_other.AddGamePlatform_Steam(TreeParendClickCommand, iconUri, ref LeafTable);
                        break;
                    case SystemCleanup2.GamePlatforms_Battlenet:
                        lv0_other.AddGamePlatform_Battlenet(TreeParendClickCommand, iconUri, ref LeafTable);
                        break;
                    case SystemCleanup2.GamePlatforms_Origin:
                        lv0_other.AddGamePlatform_Origin(TreeParendClickCommand, iconUri, ref LeafTable);
                        break;
                    case SystemCleanup2.GamePlatforms_EpicGames:
                        lv0_other.AddGamePlatform_EpicGames(TreeParendClickCommand, iconUri, ref LeafTable);
                        break;
                    case SystemCleanup2.System_WindowsTempFiles:
                        // One CleanItem per entry of _convertTable_WindowsTempFiles, all with
                        // ParentCategory System_WindowsTempFiles, matching the parent part used in
                        // DefaultList.
                        _convertTable_WindowsTempFiles.Keys.ToList().ForEach(x =>
                        {
                            var childitem = new CleanItem()
                            {
                                ItemId = x.ToString(),
                                MenuName = _convertTable_WindowsTempFiles[x],
                                ParentCategory = SystemCleanup2.System_WindowsTempFiles.ToString(),
                            };
                            tempfile.ListData_LV2.Add(childitem);
                            LeafTable.Add(childitem.ItemId, childitem);
                        });
                        // The group node is added only after its children exist, and only when
                        // this case is reached.
                        lv0_windows.ListData_LV1.Add(tempfile);
                        break;
                }
            }
            AddListItem(lv0_windows);
            AddListItem(lv0_browserApp);
            // Empty or disabled game-platform groups are left out of the list.
            if(lv0_other.IsEnable)
                AddListItem(lv0_other);
            // The boolean returned here is passed straight on as useDefault.
            var reset = SetDefaultListFromStorage(DefaultList);
            ReloadProfileSettings(reset);
            // ReloadProfileSettings only queues its work on the dispatcher, so this flag is set
            // before the checked states are actually applied.
            Initialized = true;
        }

        /// <summary>
        /// Runs asynchronously on the UI dispatcher and sets every leaf's checked state from either
        /// the stored profile list or DefaultList. When defaults are used, it also calls UpdateReg
        /// for each leaf.
        /// </summary>
        public override void ReloadProfileSettings(bool useDefault)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The profile list is always fetched. When useDefault is true it is then discarded
                // in favour of DefaultList.
                var list = _model.GetProfileData(_thisCategory);
                if (useDefault)
                {
                    list = DefaultList;
                }

                foreach (var item in LeafTable.Values)
                {
                    // Raised only while IsItemChecked is assigned from the list, then lowered
                    // again before the next leaf.
                    item.IgnoreResentComamnd = true;
                    // A leaf is checked only if its exact "ParentCategory|ItemId" string is in the
                    // list. For example, the memory leaf matches
                    // "Tool_CleanMemory|Tool_CleanMemory".
                    if (list.Contains(item.ParentCategory + "|" + item.ItemId))
                    {
                        item.IsItemChecked = true;
                        SelectCount++;
                    }
                    else
                    {
                        item.IsItemChecked = false;
                    }

                    item.IgnoreResentComamnd = false;
                    // UpdateReg is called here only on the default path. A plain profile load sets
                    // the checked states without it.
                    if (useDefault)
                    {
                        UpdateReg(item);
                    }
                }
                ignoreBinding = true;

                CalculateCheckCount();
            }));
        }

        /// <summary>
        /// Applies a scan result to the leaf named by name. A null size returns before the
        /// top-level refresh; a name not in LeafTable skips straight to that refresh.
        /// </summary>
        public override void UpdateInfo(string name, string infoString, bool isOptimize = false, SizeObject size = null)
        {
            if (LeafTable.ContainsKey(name))
            {
                if (size == null)
                    return;
                LeafTable[name].Size = size;
                LeafTable[name].StrMemoryUsage = size.ShowString;
                // The open-folder button is shown only for IsLeaf items whose reported Size is
                // non-zero.
                var showBtn = size is { Size: not 0 };
                LeafTable[name].IsShowOpenFolder = LeafTable[name].IsLeaf && showBtn;
                // The leaf's id is stored as the open-folder data, so whatever consumes FData
                // receives the cleanup id rather than a path.
                LeafTable[name].FData.OpenFolderData = name;
            }

            // Runs GetChildsSize on every top-level entry after each report; this requires every
            // ListData item to be a CleanItem or the cast throws.
            foreach (var item in ListData)
            {
                ((CleanItem)item).GetChildsSize();
            }
        }

        /// <summary>
        /// Report-based counterpart of the string overload; it takes the leaf id from rp.Item and
        /// the size from rp.Size.
        /// </summary>
        public override void UpdateInfo(Report rp)
        {
            if (LeafTable.ContainsKey(rp.Item))
            {
                LeafTable[rp.Item].Size = rp.Size;
                LeafTable[rp.Item].StrMemoryUsage = rp.Size.ShowString;
                // True unless rp.Size.Size is zero, giving the same rule as the other overload: a
                // zero-byte result hides the open-folder button.
                var showBtn = rp is not { Size.Size: 0 };
                LeafTable[rp.Item].IsShowOpenFolder = LeafTable[rp.Item].IsLeaf && showBtn;
                LeafTable[rp.Item].FData.OpenFolderData = rp.Item;
            }

            foreach (var item in ListData)
            {
                ((CleanItem)item).GetChildsSize();
            }
        }

        /// <summary>
        /// Handler for group-node selection changes. It recounts checked leaves into SelectCount,
        /// calls UpdateReg on every leaf, and then calls CalculateCheckCount.
        /// </summary>
        public void TreeParentItemClick(string obj)
        {
            var selectedCount = LeafTable.
                Values.
                Where(item => (item.IsItemChecked == true));

            var selectList = selectedCount.ToList();
            SelectCount = selectList.Count;

            // UpdateReg runs for all leaves, not just those under the clicked group, because a
            // group click can change many children at once.
            LeafTable.
                Values.
                ToList().
                ForEach(x =>
                {
                    UpdateReg(x);
                });

            CalculateCheckCount();
        }

        /// <summary>
        /// Toggles one leaf by id and calls UpdateReg for it. Ids not in LeafTable change nothing
        /// but still trigger the recount.
        /// </summary>
        protected override void ItemClick(string obj)
        {
            if (LeafTable.ContainsKey(obj))
            {
                var currentItem = LeafTable[obj];
                currentItem.IsItemChecked = !currentItem.IsItemChecked;
                UpdateReg(currentItem);
                // Items flagged IsParent return right after the toggle, so SelectCount and
                // CalculateCheckCount are not refreshed for them here.
                if (LeafTable[obj].IsParent)
                {
                    return;
                }
            }

            var selectedCount = LeafTable.
                Values.
                Where(item => (item.IsItemChecked == true));

            var selectList = selectedCount.ToList();
            SelectCount = selectList.Count;

            CalculateCheckCount();
        }

        /// <summary>
        /// Writes the checked leaves into datas under SYSTEM_CLEAN_UP, replacing any earlier entry
        /// for that category.
        /// </summary>
        public override void GetCleanItems(ref Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> datas)
        {
            var selectedCount = LeafTable.
                Values.
                Where(item => (item.IsItemChecked == true));


            var selectList = selectedCount.ToList();

            Dictionary<string, List<string>> data = new();
            foreach (var item in selectList)
            {
                // Key and value are both the leaf id, so each checked leaf maps to a one-element
                // list. For example, "Browser_Edge_Cookies" maps to ["Browser_Edge_Cookies"], and
                // the ContainsKey/Contains checks keep repeats out.
                string keyMain = item.ItemId;
                string keySub = item.ItemId;
                if (!data.ContainsKey(keyMain))
                    data.Add(keyMain, new());
                if (!data[keyMain].Contains(keySub))
                    data[keyMain].Add(keySub);
            }

            // An existing entry is overwritten rather than merged, so the result reflects only the
            // current selection.
            if (!datas.ContainsKey(SystemCleanerCategory.SYSTEM_CLEAN_UP))
            {
                datas.Add(SystemCleanerCategory.SYSTEM_CLEAN_UP, data);
            }
            else
            {
                datas[SystemCleanerCategory.SYSTEM_CLEAN_UP] = data;
            }
        }

        /// <summary>
        /// Sums ActualSize over leaves whose checked state is anything but false. Each leaf must
        /// have a non-null Size by the time this runs.
        /// </summary>
        public override SizeObject GetSelectedSize()
        {
            long s3 = 0;
            foreach (var item in LeafTable.Values)
            {
                if (item.IsItemChecked != false)
                {
                    s3 += item.Size.ActualSize;
                }
            }
            // The byte total is handed to SizeCaculateUtility for conversion into a display
            // SizeObject.
            return SizeCaculateUtility.ConvertSizePresent(s3, 2);
        }

        /// <summary>
        /// Sums ActualSize over every leaf in LeafTable regardless of checked state, then converts
        /// the total the same way as GetSelectedSize.
        /// </summary>
        public override SizeObject GetTotalSize()
        {
            long s2 = 0;
            foreach (var item in LeafTable.Values)
            {
                s2 += item.Size.ActualSize;
            }
            return SizeCaculateUtility.ConvertSizePresent(s2, 2);
        }
    }
}
