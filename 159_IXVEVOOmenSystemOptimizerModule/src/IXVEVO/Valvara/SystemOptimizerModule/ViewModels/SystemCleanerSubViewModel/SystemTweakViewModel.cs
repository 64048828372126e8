/*
 * Builds and runs a two-level tree of system tweak choices. Top-level groups come from
 * SystemTweaksAPI, and each group's leaves are built from resource text tables or, for Windows
 * services, from the installed service list. Each leaf is also stored in LeafTable under its
 * ItemId, and the selection, report and profile paths all look leaves up there. InitializeData
 * must run first, because it fills serviceDatas before GetSubItemByCategory reads it and then
 * loads either the stored defaults or the profile. Check changes go through UpdateReg and
 * UpdateTreeCheckStatus so parent checkboxes follow their leaves, and GetCleanItems hands the
 * checked leaves out grouped by parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GameBoosterLib.WindowsService;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using Prism.Commands;
using SystemCleanerLib;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using SystemCleanerLib.TweaksOptimizer;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Enums;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel {
	public class SystemTweakViewModel : SystemCleanerListViewModel {
		private DelegateCommand<string> _treeParendSelectChange;
		private DelegateCommand<string> _resetDefaults;
		private DelegateCommand<string> _dismissRebootNotifyCommand;
		/// <summary>
		/// Display text for top-level groups; a group the API returns that is not in this table is
		/// skipped by InitializeData.
		/// </summary>
		private readonly Dictionary<SystemTweaks, string> StringTable_SystemTweaks = new Dictionary<SystemTweaks, string> {
			{
				SystemTweaks.DiskCache, Resources.Text_Cleaner_System_Tweak_item_1_Disk_Cache_Optimization
			}, {
				SystemTweaks.DesktopMenu, Resources.Text_Cleaner_System_Tweak_item_3_Desktop_Menu_Optimization
			}, {
				SystemTweaks.FileSystem, Resources.Text_Cleaner_System_Tweak_item_2_File_System_Optimization
			}, {
				SystemTweaks.WindowsServices, Resources.Text_Cleaner_System_Tweak_item_4_Disable_Unnecessary_Windows_Services
			}
		};
		/// <summary>
		/// Leaf text for DiskCache; GetSubItemByCategory sets a leaf's MenuName and ItemId only
		/// when its parsed value is a key here, and the same holds for the two tables below.
		/// </summary>
		private readonly Dictionary<DiskCacheType, string> StringTable_DiskCacheType = new Dictionary<DiskCacheType, string> {
			{
				DiskCacheType.EnableWriteCaching, Resources.Text_Cleaner_System_Tweak_item_1_1_
			}, {
				DiskCacheType.EnableWriteBack, Resources.Text_Cleaner_System_Tweak_item_1_2_
			}, {
				DiskCacheType.AwaysResidentInMemory, Resources.Text_Cleaner_System_Tweak_item_1_3_
			}
		};
		private readonly Dictionary<FileSystemType, string> StringTable_FileSystemType = new Dictionary<FileSystemType, string> {
			{
				FileSystemType.DisableSymLink, Resources.Text_Cleaner_System_Tweak_item_2_1_
			}, {
				FileSystemType.DisableWriteback, Resources.Text_Cleaner_System_Tweak_item_2_2_
			}, {
				FileSystemType.DisableMangled, Resources.Text_Cleaner_System_Tweak_item_2_3_
			}, {
				FileSystemType.DisableLastAccesse, Resources.Text_Cleaner_System_Tweak_item_2_4_
			}, {
				FileSystemType.NtfsDisableEndOfFileZero, Resources.Text_Cleaner_System_Tweak_item_2_5_
			}, {
				FileSystemType.DisableCompression, Resources.Text_Cleaner_System_Tweak_item_2_6_
			}
		};
		private readonly Dictionary<DesktopMenuType, string> StringTable_DesktopMenuType = new Dictionary<DesktopMenuType, string> {
			{
				DesktopMenuType.MinAnimate, Resources.Text_Cleaner_System_Tweak_item_3_1_
			}, {
				DesktopMenuType.MenuAnimation, Resources.Text_Cleaner_System_Tweak_item_3_2_
			}, {
				DesktopMenuType.MenuFade, Resources.Text_Cleaner_System_Tweak_item_3_3_
			}, {
				DesktopMenuType.MenuHover, Resources.Text_Cleaner_System_Tweak_item_3_4_
			}, {
				DesktopMenuType.TaskbarAnimations, Resources.Text_Cleaner_System_Tweak_item_3_5_
			}, {
				DesktopMenuType.WindowTransparency, Resources.Text_Cleaner_System_Tweak_item_3_6_
			}
		};
		/// <summary>
		/// Filled at the start of InitializeData; GetSubItemByCategory matches Windows service leaf
		/// names against each entry's ServiceName.
		/// </summary>
		private List<ServiceData> serviceDatas;

		/// <summary>
		/// Filled by SetDefaultListFromStorage; entries use the "ParentCategory|ItemId" form
		/// matched in ReloadProfileSettings.
		/// </summary>
		private List<string> DefaultList = new List<string>();

		public DelegateCommand<string> TreeParendSelectChange =>
			_treeParendSelectChange ?? (_treeParendSelectChange = new DelegateCommand<string>(TreeParentSelectChangeClick));

		public DelegateCommand<string> ResetDefaults => _resetDefaults ?? (_resetDefaults = new DelegateCommand<string>(ResetDefaultClick));

		public DelegateCommand<string> DismissRebootNotifyCommand => _dismissRebootNotifyCommand ?? (_dismissRebootNotifyCommand = new DelegateCommand<string>(DismissRebootNotify));

		/// <summary>
		/// Hides the reboot notice; Show turns it back on after a tweak result.
		/// </summary>
		private void DismissRebootNotify(string obj)
		{
			NotifyVM.MenuEnabled = false;
		}

		public override CommonConfirmDialogViewModel RestoreDefaultConfrimVM {
			// The warning text is written on every read, so the shared dialog always shows the
			// tweak-specific message when this view model uses it.
			get {
				_restoreDefaultConfrimVM.DialogContent.MenuName = Resources.Text_Tweks_Restore_Defult_Wrning;
				return _restoreDefaultConfrimVM;
			}
			set {
				SetProperty(ref _restoreDefaultConfrimVM, value);
			}
		}
		public SystemTweakViewModel(ISystemOptimizerModel model)
		{
			_model = model;
			_thisCategory = SystemCleanerCategory.SYSTEM_TWEAKS;
			IsTreeView = true;
			RestoreDefaultBtn = new MenuItem {
				MenuName = Resources.Text_Restore_Setting_Button,
				MenuDescription = Resources.Text_Restore_Setting_Button_Description,
				MenuEnabled = true,
				MenuCommand = ResetDefaults,
				MenuData = CommonButtonAction.RECOMMEND.ToString()
			};

			NotifyVM = new MenuItem { MenuName = Resources.Text_Cleaner_Notify_Reboot_After_Cleaned,
									  MenuEnabled = false,
									  MenuCommand = DismissRebootNotifyCommand,
									  MenuData = CommonButtonAction.DISMISS.ToString()
			};
		}

		/// <summary>
		/// Shows the confirm dialog and attaches its callback; only an "OK" reply restores, and any
		/// reply hides the dialog again.
		/// </summary>
		private void ResetDefaultClick(string obj)
		{
			RestoreDefaultConfrimVM.DialogContent.MenuVisibility = true;

			RestoreDefaultConfrimVM.CallbackCommand = new DelegateCommand<string>((confirm) =>
			{
				if (confirm.Equals("OK"))
				{
					// The restore request is sent before reloading with defaults, which re-checks
					// the default leaves and passes every leaf to UpdateReg.
					_model.SendPipeToOptimizerHelper(ServiceOperator.SYSTEM_TWEAKS_RESTORE);
					ReloadProfileSettings(true);
				}
				RestoreDefaultConfrimVM.DialogContent.MenuVisibility = false;
			});
		}

		/// <summary>
		/// A parent is labelled Optimized only when every child has OptimizedStatus set; a parent
		/// with no children counts as all optimized.
		/// </summary>
		private void ParentItemUpdateInfo(string parentId) {
			var p = ListData.FirstOrDefault(item => item.ItemId == parentId) as TreeItemLV0_2Layer;
			if (p != null) {
				bool isAllOptimzed = true; ;
				foreach (CleanItem item in p.ListData_LV1) {
					isAllOptimzed &= item.OptimizedStatus;
				}

				p.StrMemoryUsage = isAllOptimzed ? Resources.Text_Optimized : "";
			}
		}

		public override void InitializeData() {
			serviceDatas = WindowsServices.GetWindowsServies();
			var source = SystemTweaksAPI.GetSystemTweaks();

			foreach (var item in source) {
				// Enum.Parse throws if a key from the API is not a SystemTweaks name.
				SystemTweaks type = (SystemTweaks)Enum.Parse(typeof(SystemTweaks), item.Key);

				if (StringTable_SystemTweaks.ContainsKey(type)) {
					var menuName = StringTable_SystemTweaks[type];
					var treeItem = new TreeItemLV0_2Layer() {
						ItemId = item.Key.ToString(),
						MenuName = menuName.ToString(),
						ParentCategory = type.ToString(),
						TreeParendSelectChangeCommand = TreeParendSelectChange,
						ListData_LV1 = GetSubItemByCategory(type, item.Value)
					};

					AddListItem(treeItem);
				}
			}

			// When stored defaults exist they replace the profile data for this first load.
			var hasDefault = SetDefaultListFromStorage(DefaultList);
			ReloadProfileSettings(hasDefault);
			Initialized = true;
		}

		public override void ReloadProfileSettings(bool useDefault) {
			// The count is reset at once, but the recount runs later on the dispatcher, so
			// SelectCount reads 0 until that callback runs.
			SelectCount = 0;
			Application.Current.Dispatcher.BeginInvoke((Action)delegate {
				List<string> ChoiceDatas = _model.GetProfileData(_thisCategory);
				if (useDefault) {
					ChoiceDatas = DefaultList;
				}

				foreach (var item in LeafTable.Values) {
					// A leaf is checked when its key is listed; for example, ParentCategory
					// "DiskCache" and ItemId "EnableWriteCaching" match the entry
					// "DiskCache|EnableWriteCaching".
					if (ChoiceDatas.Contains(item.ParentCategory + "|" + item.ItemId)) {
						item.IsItemChecked = true;
						SelectCount++;
					}
					else {
						item.IsItemChecked = false;
					}

					// Leaves go through UpdateReg only when defaults are applied; a plain profile
					// load only sets check states.
					if (useDefault) {
						UpdateReg(item);
					}
				}

				ignoreBinding = true;
				CalculateCheckCount();
			});
		}

		/// <summary>
		/// Runs from a parent node's command. It recounts the checked leaves and passes every leaf
		/// to UpdateReg, not just that parent's children. Then it refreshes only that parent's
		/// checkbox.
		/// </summary>
		public void TreeParentSelectChangeClick(string parentId) {
			var SelectItems = LeafTable.Values.Where(item => item.IsItemChecked == true).ToList();
			SelectCount = SelectItems.Count;

			LeafTable.Values.ToList().ForEach(x => {
				UpdateReg(x);
			});

			UpdateTreeCheckStatus(parentId);

			if (ItemSelectChangeCallback != null) {
				ItemSelectChangeCallback.Execute(SelectCount.ToString());
			}
		}

		/// <summary>
		/// obj is a leaf ItemId; an unknown key skips the toggle, but the count is still refreshed
		/// and the callback still fires.
		/// </summary>
		protected override void ItemClick(string obj) {
			if (LeafTable.ContainsKey(obj)) {
				var SelectedITem = LeafTable[obj];
				SelectedITem.IsItemChecked = !SelectedITem.IsItemChecked;
				UpdateReg(SelectedITem);

				UpdateTreeCheckStatus(SelectedITem.ParentCategory);
			}

			var SelectItems = LeafTable.Values.Where(item => item.IsItemChecked == true).ToList();
			SelectCount = SelectItems.Count;
			if (ItemSelectChangeCallback != null) {
				ItemSelectChangeCallback.Execute(SelectCount.ToString());
			}
		}

		/// <summary>
		/// Builds one group's leaves and registers each in LeafTable as well as in the returned
		/// collection.
		/// </summary>
		private ObservableCollection<CleanItem> GetSubItemByCategory(SystemTweaks category, List<string> subItem) {
			var collection = new ObservableCollection<CleanItem>();

			foreach (var name in subItem) {
				var item = new CleanItem() {
					ParentCategory = category.ToString(),
				};

				switch (category) {
					case SystemTweaks.DiskCache:
						var diskCacheType = (DiskCacheType)Enum.Parse(typeof(DiskCacheType), name);

						if (StringTable_DiskCacheType.ContainsKey(diskCacheType)) {
							item.MenuName = StringTable_DiskCacheType[diskCacheType];
							item.ItemId = diskCacheType.ToString();
						}
						break;

					case SystemTweaks.DesktopMenu:
						var desktopMenuType = (DesktopMenuType)Enum.Parse(typeof(DesktopMenuType), name);

						if (StringTable_DesktopMenuType.ContainsKey(desktopMenuType)) {
							item.MenuName = StringTable_DesktopMenuType[desktopMenuType];
							item.ItemId = desktopMenuType.ToString();
						}
						break;

					case SystemTweaks.FileSystem:
						var fileSystemType = (FileSystemType)Enum.Parse(typeof(FileSystemType), name);

						if (StringTable_FileSystemType.ContainsKey(fileSystemType)) {
							item.MenuName = StringTable_FileSystemType[fileSystemType];
							item.ItemId = fileSystemType.ToString();
						}
						break;

					case SystemTweaks.WindowsServices:
						// The name is parsed before the service lookup, so a name that is not a
						// WindowsServiceType throws even when the service is installed.
						var windowsServiceType = (WindowsServiceType)Enum.Parse(typeof(WindowsServiceType), name);
						var ws = serviceDatas.FirstOrDefault(d => d.Controller.ServiceName == name);
						if (ws != null) {
							item.MenuNameSplit = ws.Controller.DisplayName;
							item.StrDescription = ws.Description;
							item.ItemId = windowsServiceType.ToString();
						}
						else {
							// A service missing from serviceDatas is skipped entirely, so it
							// appears neither in LeafTable nor in the tree.
							continue;
						}
						break;
				}

				// Dictionary.Add throws on a key that is already present, and LeafTable is shared
				// by all groups, so ItemIds must be unique across the whole tree.
				LeafTable.Add(item.ItemId, item);

				collection.Add(item);
			}

			return collection;
		}

		/// <summary>
		/// Groups the checked leaves by parent. For example, checking EnableWriteCaching under
		/// DiskCache and DisableSymLink under FileSystem yields {"DiskCache":
		/// ["EnableWriteCaching"], "FileSystem": ["DisableSymLink"]}. The result replaces any
		/// earlier SYSTEM_TWEAKS entry; with nothing checked it is an empty dictionary.
		/// </summary>
		public override void GetCleanItems(ref Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> datas) {
			var SelectItems = LeafTable.Values.Where(item => item.IsItemChecked == true).ToList();
			var temp = new Dictionary<string, List<string>>();

			foreach (var item in SelectItems) {
				var parent = item.ParentCategory;
				var child = item.ItemId;

				if (!temp.ContainsKey(parent)) {
					temp.Add(parent, new List<string>() { });
				}

				if (!temp[parent].Contains(child)) {
					temp[parent].Add(child);
				}
			}

			if (!datas.ContainsKey(SystemCleanerCategory.SYSTEM_TWEAKS)) {
				datas.Add(SystemCleanerCategory.SYSTEM_TWEAKS, temp);
			}
			else {
				datas[SystemCleanerCategory.SYSTEM_TWEAKS] = temp;
			}
		}

		public override void UpdateInfo(string name, string infoString, bool isOptimize = false, SizeObject size = null) {
			// Finds the leaf by a linear search on ItemId, which is the same value as its
			// LeafTable key; size is not used.
			var item = LeafTable.Values.FirstOrDefault(leaf => leaf.ItemId == name);
			if (item != null) {
				item.OptimizedStatus = isOptimize;
				item.StrMemoryUsage = isOptimize ? Resources.Text_Optimized : "";

				ParentItemUpdateInfo(item.ParentCategory);
			}
		}

		public override void UpdateInfo(Report rp) {
			// Reports for items that have no leaf, such as services that were not installed, are
			// ignored.
			if (!LeafTable.ContainsKey(rp.Item)) {
				return;
			}

			LeafTable[rp.Item].OptimizedStatus = rp.State;
			LeafTable[rp.Item].StrMemoryUsage = rp.State ? Resources.Text_Optimized : "";

			ParentItemUpdateInfo(LeafTable[rp.Item].ParentCategory);
		}

		/// <summary>
		/// Sets a parent's checkbox from GetStatus, using the parent's unchecked child count and
		/// total child count, and stops at the first parent whose ItemId matches.
		/// </summary>
		public void UpdateTreeCheckStatus(string lv0id) {
			foreach (CleanItem item in ListData) {
				bool? NewStatus = null;
				if (item is TreeItemLV0_2Layer && item.ItemId.Equals(lv0id)) {
					var tree = item as TreeItemLV0_2Layer;
					var NotSelectedItems = tree.ListData_LV1.Where(leaf => leaf.IsItemChecked == false).ToList();
					NewStatus = GetStatus(NotSelectedItems.Count, tree.ListData_LV1.Count);

					// When the parent already holds the computed state, nothing is written.
					if (item.IsItemChecked == NewStatus) {
						break;
					}

					// IgnoreResentComamnd stays set only while this assignment runs and is cleared
					// right after it, so later check changes on the item see it cleared.
					item.IgnoreResentComamnd = true;
					item.IsItemChecked = NewStatus;

					item.IgnoreResentComamnd = false;
					break;
				}
			}
		}

		public override void Show(ServiceOperator state) {
			base.Show(state);

			// The reboot notice is enabled only for a SYSTEM_TWEAKS_RESULT state and disabled for
			// any other state.
			NotifyVM.MenuEnabled = (state == ServiceOperator.SYSTEM_TWEAKS_RESULT) ? true : false;
			// With nothing in ShowData, the notice shows the no-item text instead of the reboot
			// reminder.
			NotifyVM.MenuName = ShowData.Count == 0 ? Resources.Text_No_Item_Notify : Resources.Text_Cleaner_Notify_Reboot_After_Cleaned;
		}
	}
}
