/*
 * A base view model for one system-cleaner category list. It holds the list items, mirrors each
 * checkbox click into the model's clean-item set for _thisCategory, and swaps the displayed
 * collection between the live list and a summary of checked items once a run reaches a finished
 * state. Parent check states in tree items are recomputed bottom-up from their children with a
 * tri-state rule, where null means partly checked. Subclasses fill the empty virtual hooks for
 * loading data, progress reports and sizes. _model and _thisCategory are not assigned here, so
 * they must be set before clicks, profile reloads or default saves reach this code.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.Logger;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Models.ListItem.TreeStructure;
using SystemCleanerLib.CleanupOptimizer;
using SystemCleanerLib.CommonUtilities;
using Application = System.Windows.Application;

#endregion

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.SystemCleanerSubViewModel
{
    public class SystemCleanerListViewModel : CustomizeListViewModel
    {
        /// <summary>
        /// Model that stores selected clean items, profile data and default lists per category;
        /// every model call here passes _thisCategory with it.
        /// </summary>
        protected ISystemOptimizerModel _model;

        private ObservableCollection<BasicDataItem> _showData = new ObservableCollection<BasicDataItem>();

        private ObservableCollection<BasicDataItem> _summaryData = new ObservableCollection<BasicDataItem>();

        public Dictionary<string, CleanItem> LeafTable = new Dictionary<string, CleanItem>();

        /// <summary>
        /// Cached default selection, re-read from the model after each save in
        /// SetDefaultListFromStorage.
        /// </summary>
        public List<string> _defaultDataList = new List<string>();

        private MenuItem _restoreDefaultBtn = new MenuItem();

        private MenuItem _notifyVM = new MenuItem();

        protected CommonConfirmDialogViewModel _restoreDefaultConfrimVM = new CommonConfirmDialogViewModel();

        public bool Initialized = false;

        public ObservableCollection<BasicDataItem> ShowData
        {
            get => _showData;
            set => SetProperty(ref _showData, value);
        }

        // summaryData binding ui
        public ObservableCollection<BasicDataItem> SummaryData
        {
            get => _summaryData;
            set => SetProperty(ref _summaryData, value);
        }

        public bool IsTreeView { get; set; }

        public MenuItem RestoreDefaultBtn
        {
            get => _restoreDefaultBtn;
            set => SetProperty(ref _restoreDefaultBtn, value);
        }

        public MenuItem NotifyVM
        {
            get => _notifyVM;
            set => SetProperty(ref _notifyVM, value);
        }

        public virtual CommonConfirmDialogViewModel RestoreDefaultConfrimVM
        {
            get => _restoreDefaultConfrimVM;
            set => SetProperty(ref _restoreDefaultConfrimVM, value);
        }

        /// <summary>
        /// Category key used for every model call in this class.
        /// </summary>
        public SystemCleanerCategory _thisCategory { get; set; }


        public virtual void InitializeData()
        {
        }

        /// <summary>
        /// WorkProcessed, Fail and Done show a summary rebuilt on each call, so check changes since
        /// the last call appear in it; any other state shows the editable ListData itself.
        /// </summary>
        public virtual void Show(ServiceOperator state)
        {
            if (state == ServiceOperator.WorkProcessed || state == ServiceOperator.Fail ||
                state == ServiceOperator.Done)
            {
                SummaryData = ConvertSummaryData();
                ShowData = SummaryData;
            }
            else
            {
                ShowData = ListData;
            }
        }

        public virtual void ReloadListInfo()
        {
        }

        /// <summary>
        /// Reads IsItemChecked after the base handler has run. True adds the id to the model's
        /// clean set, while false or null removes it. The lookup searches only top-level ListData
        /// entries.
        /// </summary>
        protected override void ItemClick(string obj)
        {
            base.ItemClick(obj);
            var clickedItem = ListData.FirstOrDefault(item => item.ItemId == obj);
            if (clickedItem.IsItemChecked == true)
            {
                _model.AddCleanItem(_thisCategory, clickedItem.ItemId);
            }
            else
            {
                _model.RemoveCleanItem(_thisCategory, clickedItem.ItemId);
            }
        }

        /// <summary>
        /// Saves first, then re-reads the defaults from the model instead of keeping the passed
        /// list, so the cache matches what storage returns; the re-read happens even when the save
        /// reports failure.
        /// </summary>
        protected bool SetDefaultListFromStorage(List<string> dataList)
        {
            var result = _model.SaveDefaultSystemCleanerData(_thisCategory, dataList);
            _defaultDataList = _model.GetDefaultSystemCleanerData(_thisCategory);
            return result;
        }

        /// <summary>
        /// Wires ItemClickCommand into every clickable node before the item joins ListData.
        /// Two-layer trees get it on each LV1 child. TreeItemLV0 trees get it on each LV2 leaf and
        /// on the Shimcache and BAM LV1 entries. Any other item gets it on itself. Tree roots
        /// receive none.
        /// </summary>
        protected override void AddListItem(BasicDataItem item)
        {
            if (item is TreeItemLV0_2Layer treeItemLv02Layer)
            {
                foreach (var item2_layer in treeItemLv02Layer.ListData_LV1)
                {
                    item2_layer.MenuCommand = ItemClickCommand;
                }
            }
            else if (item is TreeItemLV0 treeItemLv0)
            {
                foreach (var item2_list in treeItemLv0.ListData_LV1)
                {
                    // Only Shimcache and BAM get a click command at LV1; the other LV1 entries are groups
                    // whose state is derived from their LV2 leaves.
                    if (item2_list.ItemId == SystemCleanup2.Shimcache.ToString() ||
                        item2_list.ItemId == SystemCleanup2.BAM.ToString())
                    {
                        item2_list.MenuCommand = ItemClickCommand;
                    }

                    foreach (var item3_element in item2_list.ListData_LV2)
                    {
                        item3_element.MenuCommand = ItemClickCommand;
                    }
                }
            }
            else
            {
                item.MenuCommand = ItemClickCommand;
            }

            ListData.Add(item);
        }

        public virtual void UpdateInfo(string name, string infoString, bool isOptimize = false,
            SizeObject size = null)
        {
        }

        public virtual void UpdateInfo(Report rp)
        {
        }

        /// <summary>
        /// Queued on the UI dispatcher so the bound check flags change on that thread. Each
        /// top-level item is cleared first and then checked if its id is in the profile list, so
        /// ids missing from the profile end unchecked; nested children are not touched.
        /// </summary>
        public virtual void ReloadProfileSettings(bool useDefault = false)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                List<string> checkList = _model.GetProfileData(_thisCategory);

                foreach (var item in ListData)
                {
                    item.IsItemChecked = false;

                    if (checkList.Contains(item.ItemId))
                    {
                        item.IsItemChecked = true;
                    }
                }

                ignoreBinding = true;
                UpdateSelectionCount();
            }), Array.Empty<object>());
        }

        /// <summary>
        /// Derives parent states from their children, then reports SelectCount through the
        /// callback. Each ListData entry must be a CleanItem, or the typed foreach cast throws.
        /// </summary>
        public void CalculateCheckCount()
        {
            foreach (CleanItem item in ListData)
            {
                bool? checkStatus = null;
                if (item is TreeItemLV0_2Layer treeItemLV0_2Layer)
                {
                    var unCheckItemCount = treeItemLV0_2Layer.ListData_LV1
                        .Where(child => child.IsItemChecked == false).ToList().Count;
                    checkStatus = GetStatus(unCheckItemCount, treeItemLV0_2Layer.ListData_LV1.Count);
                }
                else if (item is TreeItemLV0 treeItemLv0)
                {
                    // LV1 groups take their state from their LV2 leaves. Shimcache and BAM are
                    // skipped because they are clicked directly and keep their own state.
                    foreach (var item2 in treeItemLv0.ListData_LV1)
                    {
                        if (item2.ItemId != SystemCleanup2.Shimcache.ToString() &&
                            item2.ItemId != SystemCleanup2.BAM.ToString())
                        {
                            bool? lv1Status = null;
                            var unCheckItemCount = item2.ListData_LV2
                                .Where(child => child.IsItemChecked == false).ToList().Count;
                            lv1Status = GetStatus(unCheckItemCount, item2.ListData_LV2.Count);

                            if (item2.IsItemChecked != lv1Status)
                            {
                                // The flag is raised only around this computed write and cleared
                                // right after, so user clicks never carry it.
                                item2.IgnoreResentComamnd = true;
                                item2.IsItemChecked = lv1Status;
                                item2.IgnoreResentComamnd = false;
                            }
                        }
                    }

                    var uncheckCountLevel1 = treeItemLv0.ListData_LV1
                        .Where(child => child.IsItemChecked == false).ToList();
                    // Any null LV1 makes the root null without counting. Example: LV1 states true,
                    // false and true have no nulls, and GetStatus(1, 3) gives null; states false
                    // and false give GetStatus(2, 2), which is false.
                    checkStatus = treeItemLv0.ListData_LV1.Where(child => child.IsItemChecked == null).ToList().Count == 0
                        ? GetStatus(uncheckCountLevel1.Count, treeItemLv0.ListData_LV1.Count)
                        : null;
                }

                // Written only on change, with the same flag bracketing as for LV1 groups.
                if (item.IsItemChecked != checkStatus)
                {
                    item.IgnoreResentComamnd = true;
                    item.IsItemChecked = checkStatus;
                    item.IgnoreResentComamnd = false;
                }
            }

            if (ItemSelectChangeCallback != null)
            {
                ItemSelectChangeCallback.Execute(SelectCount.ToString());
            }
        }

        /// <summary>
        /// Splits a "parent|id" key, as built by UpdateReg, into its first two parts. A string with
        /// no '|' yields two empty strings, and parts after the second are dropped. Example:
        /// "A|B|C" becomes ["A", "B"].
        /// </summary>
        protected string[] ConvertIdFromRegTable(string regString)
        {
            string[] result = new string[2] { "", "" };
            string[] split = regString.Split('|');
            if (split.Length > 1)
            {
                result[0] = split[0];
                result[1] = split[1];
            }

            return result;
        }

        /// <summary>
        /// Stores nested items under the composite key ParentCategory|ItemId, the form
        /// ConvertIdFromRegTable splits. A null state removes the key just as false does.
        /// </summary>
        protected void UpdateReg(CleanItem item)
        {
            if (item.IsItemChecked == true)
            {
                _model.AddCleanItem(_thisCategory, item.ParentCategory + "|" + item.ItemId);
            }
            else
            {
                _model.RemoveCleanItem(_thisCategory, item.ParentCategory + "|" + item.ItemId);
            }
        }

        /// <summary>
        /// Tri-state rule: all unchecked gives false, none unchecked gives true, anything between
        /// gives null. Because the zero test runs second, an empty group (0, 0) yields true.
        /// Examples: (2, 5) gives null and (5, 5) gives false.
        /// </summary>
        public bool? GetStatus(int uncheckCount, int totalCount)
        {
            bool? result = null;
            if (uncheckCount == totalCount)
            {
                result = false;
            }

            if (uncheckCount == 0)
            {
                result = true;
            }

            return result;
        }

        public virtual void GetCleanItems(ref Dictionary<SystemCleanerCategory,
            Dictionary<string, List<string>>> datas)
        {
        }

        /// <summary>
        /// Without an override these report a zero SizeObject with empty strings.
        /// </summary>
        public virtual SizeObject GetSelectedSize()
        {
            return new SizeObject(0L, 0d, "", "");
        }

        public virtual SizeObject GetTotalSize()
        {
            return new SizeObject(0L, 0d, "", "");
        }

        /// <summary>
        /// Keeps items that are checked or partly checked (null) and drops unchecked ones, wrapping
        /// each in its summary type. Type tests run in order TreeItemLV0, TreeItemLV0_2Layer,
        /// CleanItem, so the first match wins, and an item matching none is left out.
        /// </summary>
        public virtual ObservableCollection<BasicDataItem> ConvertSummaryData()
        {
            var result = new ObservableCollection<BasicDataItem>();
            foreach (var item in ListData)
            {
                if (item.IsItemChecked != false)
                {
                    if (item is TreeItemLV0 TreeItemLv0)
                    {
                        var convertedItem = new SummaryTreeItemLV0(item as TreeItemLV0);
                        result.Add(convertedItem);
                    }
                    else if (item is TreeItemLV0_2Layer TreeItemLV0_2Layer)
                    {
                        var convertedItem = new SummaryTreeItemLV0_2Layer(item as TreeItemLV0_2Layer);
                        result.Add(convertedItem);
                    }
                    else if (item is CleanItem CleanItem)
                    {
                        var convertedItem = new SummaryTreeItemLeaf(item as CleanItem, true);
                        result.Add(convertedItem);
                    }
                }
            }

            return result;
        }
    }
}
