/*
 * Drives the disk-defragment page of the system cleaner. InitializeData lists only the drives that
 * the defragment API reports as internal and defragmentable, keyed by drive letter in LeafTable.
 * ReloadListInfo starts a scan whose per-drive callback writes status text onto each item, checks
 * the drives that need defragmenting, and keeps the model's clean-item list in step. UpdateInfo
 * applies progress reports while a run is going. GetCleanItems exports the checked drive IDs, and
 * ConvertSummaryData builds the summary list from cached leaves and then starts a new scan.
 */
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Commands;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.Defragment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
	public class DiskDefragmentViewModel : SystemCleanerListViewModel
	{
		/// <summary>
		/// Holds the drive letters found by InitializeData; passed to SetDefaultListFromStorage.
		/// </summary>
		private List<string> DefaultList = new List<string>();

		/// <summary>
		/// Keyed by MenuName (for example "C :"), not ItemId, and filled only by
		/// DiskStatusCallback, so the summary can include only drives that have been scanned at
		/// least once.
		/// </summary>
		private Dictionary<string, CleanItem> SummaryPageUpdateTable = new Dictionary<string, CleanItem>();

		private DelegateCommand<string> _dismissNotifyCommand;

		public DelegateCommand<string> DismissNotifyCommand => _dismissNotifyCommand ?? (_dismissNotifyCommand = new DelegateCommand<string>(DismissNotify));

		public DiskDefragmentViewModel(ISystemOptimizerModel model)
		{
			ListDataTemplate = SystemOptimizerResourceHelper.ResourceDictionary["CleanItemDataTemplate"] as DataTemplate;
			_model = model;
			_thisCategory = SystemCleanerCategory.DISK_DEFRAGMENT;
			IsTreeView = true;
			NotifyVM = new IXVEVO.Omen.Core.UI.Common.Models.MenuItem
			{
				MenuName = Resources.Text_No_Item_Notify,
				MenuEnabled = false,
				MenuCommand = DismissNotifyCommand
			};
		}

		public override void InitializeData()
		{
			this.LogInfo("Cleaner disk defrag page : InitializeData start");
			List<string> internalDefragmentableDrives = DefragmentAPI.GetInternalDefragmentableDrives();
			DriveInfo[] drives = DriveInfo.GetDrives();
			foreach (DriveInfo driveInfo in drives)
			{
				// "C:\" becomes "C". This ID is the LeafTable key and the value matched against
				// the API's drive list.
				string text = driveInfo.Name.Replace(":\\", "");
				CleanItem_Disk cleanItem_Disk = new CleanItem_Disk
				{
					MenuName = text + " :",
					ItemId = text
				};
				// Drives missing from the API list get no list item and no leaf, so any later scan
				// callbacks for them are ignored.
				if (internalDefragmentableDrives.Contains(text))
				{
					AddListItem(cleanItem_Disk);
					LeafTable.Add(text, cleanItem_Disk);
					DefaultList.Add(text);
				}
			}
			// The returned flag picks whether ReloadProfileSettings rescans the drives (true) or
			// applies the stored profile (false).
			bool flag = SetDefaultListFromStorage(DefaultList);
			this.LogInfo($"Cleaner disk defrag page : InitializeData finished, items count: {ListData.Count}");
			ReloadProfileSettings(flag);
			Initialized = true;
		}

		/// <summary>
		/// Checks the item exactly when the report says defragmenting is needed, and adds or
		/// removes the drive in the model to match; the selection count is refreshed even for an
		/// unknown drive.
		/// </summary>
		private void ScanDefragNeeded(string driveID, int totalEstimatedBytes, DiskDefragmentUtility.DefragReport rp)
		{
			if (LeafTable.ContainsKey(driveID))
			{
				CleanItem cleanItem = LeafTable[driveID];
				(cleanItem as CleanItem_Disk).IsItemChecked = rp.DefragNeeded;
				if (rp.DefragNeeded)
				{
					_model.AddCleanItem(_thisCategory, driveID);
				}
				else
				{
					_model.RemoveCleanItem(_thisCategory, driveID);
				}
			}
			UpdateSelectionCount();
		}

		private void DiskStatusCallback(string driveID, int totalEstimatedBytes, DiskDefragmentUtility.DefragReport rp)
		{
			if (!LeafTable.ContainsKey(driveID))
			{
				return;
			}
			CleanItem cleanItem = LeafTable[driveID];
			if (cleanItem is CleanItem_Disk cleanItem_Disk)
			{
				cleanItem_Disk.OptimizedStatus = !rp.DefragNeeded;
				ScanDefragNeeded(driveID, totalEstimatedBytes, rp);
				cleanItem_Disk.StrHDDStatus = Resources.Text_Cleaner_Defragment_Status + ": ";
				string str = Resources.Text_Cleaner_Defragment_Status_Done_Of_Defragment_des;
				if (rp.DefragNeeded)
				{
					str = Resources.Text_Cleaner_Defragment_Status_Need_Defragment_des;
				}
				cleanItem_Disk.StrHDDStatus += str;
				// Appends the fragmentation figure through a format resource; for example, 12
				// fills the placeholder with "12%".
				cleanItem_Disk.StrHDDStatus = cleanItem_Disk.StrHDDStatus + "(" + string.Format(Resources.Text_Cleaner_Defragment_Status_Fragmented, rp.TotalPercentFragmentation + "%") + ")";
				// Whole days since the last run. The age text is blanked when it is 0 or at least
				// 365, so a run today or more than a year ago shows no age; 10 days shows it.
				int num = TimeSpan.FromTicks(DateTime.Now.Ticks - rp.LastRun.Ticks).Days;
				string text = string.Format(Resources.Text_Cleaner_Defragment_Last_Doing_Time, num);
				text = ((num >= 365 || num == 0) ? "" : text);
				cleanItem_Disk.StrSSDStatus = Resources.Text_Cleaner_Defragment_Status + ": ";
				// SSD status depends only on that age: under 7 days reads as done, otherwise as
				// needed, whatever DefragNeeded says.
				cleanItem_Disk.StrSSDStatus += ((num < 7) ? Resources.Text_Cleaner_Defragment_Status_Done_Of_Defragment_des : Resources.Text_Cleaner_Defragment_Status_Need_Defragment_des);
				cleanItem_Disk.StrSSDStatus = cleanItem_Disk.StrSSDStatus + " " + text;
				cleanItem_Disk.IsSSD = ((rp.Drive.Type == "SSD") ? true : false);
				// Clears any progress state from an earlier run whenever a scan result arrives.
				cleanItem_Disk.IsDefragment = false;
				cleanItem_Disk.DefragmentPercentage = 0;
				// The first report for a drive creates a summary leaf from the item. Later reports
				// copy only the three status fields into that existing leaf.
				if (!SummaryPageUpdateTable.ContainsKey(cleanItem_Disk.MenuName))
				{
					SummaryTreeItemLeaf_Disk value = new SummaryTreeItemLeaf_Disk(cleanItem_Disk);
					SummaryPageUpdateTable.Add(value.MenuName, value);
				}
				else if (SummaryPageUpdateTable[cleanItem_Disk.MenuName] is SummaryTreeItemLeaf_Disk summaryTreeItemLeaf_Disk)
				{
					summaryTreeItemLeaf_Disk.StrHDDStatus = cleanItem_Disk.StrHDDStatus;
					summaryTreeItemLeaf_Disk.StrSSDStatus = cleanItem_Disk.StrSSDStatus;
					summaryTreeItemLeaf_Disk.IsSSD = cleanItem_Disk.IsSSD;
				}
			}
		}

		public override void ReloadProfileSettings(bool useDefault = false)
		{
			// Queued asynchronously on the UI dispatcher, so the method returns before any checks
			// change.
			Application.Current.Dispatcher.BeginInvoke((Action)delegate
			{
				if (useDefault)
				{
					ReloadListInfo();
				}
				else
				{
					// Profile path: an item is checked only if its ID is in the saved profile data
					// for this category.
					List<string> profileData = _model.GetProfileData(_thisCategory);
					foreach (BasicDataItem listDatum in ListData)
					{
						if (profileData.Contains(listDatum.ItemId))
						{
							listDatum.IsItemChecked = true;
							SelectCount++;
						}
						else
						{
							listDatum.IsItemChecked = false;
						}
					}
				}
				ignoreBinding = true;
				UpdateSelectionCount();
			});
		}

		/// <summary>
		/// Replaces any earlier entry for this category with one inner dictionary keyed by the
		/// category name. The "== true" test leaves out items whose check state is null.
		/// </summary>
		public override void GetCleanItems(ref Dictionary<SystemCleanerCategory, Dictionary<string, List<string>>> datas)
		{
			List<string> value = (from item in LeafTable.Values.Where((CleanItem item) => item.IsItemChecked == true)
				select item.ItemId).ToList();
			Dictionary<string, List<string>> value2 = new Dictionary<string, List<string>>
			{
				{
					SystemCleanerCategory.DISK_DEFRAGMENT.ToString(),
					value
				}
			};
			if (!datas.ContainsKey(SystemCleanerCategory.DISK_DEFRAGMENT))
			{
				datas.Add(SystemCleanerCategory.DISK_DEFRAGMENT, value2);
			}
			else
			{
				datas[SystemCleanerCategory.DISK_DEFRAGMENT] = value2;
			}
		}

		public override void ReloadListInfo()
		{
			// A default token can never be cancelled, so the scan cannot be stopped from here.
			CancellationToken token = default(CancellationToken);
			DefragmentAPI.Scan3(token, DiskStatusCallback);
		}

		public override void UpdateInfo(Report rp)
		{
			try
			{
				if (rp == null)
				{
					this.LogInfo("UpdateInfo rp == null");
					return;
				}
				// Matches the report's Item against the drive letter stored as ItemId.
				BasicDataItem basicDataItem = ListData.FirstOrDefault((BasicDataItem item) => item.ItemId == rp.Item);
				if (!(basicDataItem is CleanItem_Disk cleanItem_Disk))
				{
					this.LogInfo("UpdateInfo thisItem == null");
					return;
				}
				// A progress report for an unchecked drive checks it and adds it to the model. A
				// null check state is left as it is.
				if (cleanItem_Disk.IsItemChecked == false)
				{
					cleanItem_Disk.IsItemChecked = true;
					_model.AddCleanItem(_thisCategory, cleanItem_Disk.ItemId);
				}
				// Progress is tracked only for non-SSD drives. 0 means idle, 100 means done, and
				// anything between, such as 40, shows as in progress at 40.
				if (cleanItem_Disk != null && !cleanItem_Disk.IsSSD)
				{
					cleanItem_Disk.DefragmentPercentage = rp.ItemProgress;
					if (rp.ItemProgress == 0)
					{
						cleanItem_Disk.IsDefragment = false;
					}
					else if (rp.ItemProgress == 100)
					{
						cleanItem_Disk.IsDefragment = false;
						cleanItem_Disk.StrStatus = Resources.Text_Cleaner_Defragment_Done;
					}
					else
					{
						cleanItem_Disk.IsDefragment = true;
						cleanItem_Disk.StrStatus = Resources.Text_Cleaner_Defragment_InProgress;
					}
				}
				// A true State overrides the status text with the optimized message, for SSDs as
				// well.
				if (rp.State)
				{
					cleanItem_Disk.StrStatus = Resources.Text_Optimized;
				}
			}
			catch (Exception ex)
			{
				this.LogError("UpdateInfo exception: " + ex.Message);
			}
		}

		public override ObservableCollection<BasicDataItem> ConvertSummaryData()
		{
			ObservableCollection<BasicDataItem> observableCollection = new ObservableCollection<BasicDataItem>();
			foreach (BasicDataItem listDatum in ListData)
			{
				// "!= false" also lets through items whose check state is null.
				if (listDatum.IsItemChecked != false && SummaryPageUpdateTable.ContainsKey(listDatum.MenuName))
				{
					observableCollection.Add(SummaryPageUpdateTable[listDatum.MenuName]);
				}
			}
			// Returns the cached leaf objects themselves, so the rescan's callbacks update these
			// same entries in place.
			ReloadListInfo();
			return observableCollection;
		}

		private void DismissNotify(string obj)
		{
			NotifyVM.MenuEnabled = false;
		}

		public override void Show(ServiceOperator state)
		{
			base.Show(state);
			// Shows the no-item notice only when there is nothing to display; DismissNotify hides
			// it again.
			NotifyVM.MenuEnabled = (ShowData.Count == 0);
		}
	}
}
