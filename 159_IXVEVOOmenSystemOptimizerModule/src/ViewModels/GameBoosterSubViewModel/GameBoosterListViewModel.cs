/*
 * Base view model for the game booster list pages (services, processes). It holds the rows, the
 * header sort control and a selection-count label. It keeps the check mark of every row in step
 * with the boost profile that _model stores under _thisCategory. Subclasses set the category, load
 * rows in InitializeData, then call ReloadProfileSettings, which applies the saved profile on the
 * UI dispatcher. After that, clicks and select-all write each change straight to the model.
 * ReloadDefaultSettings replaces the profile with the default list saved by
 * SetDefaultListFromStorage.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using IXVEVO.Omen.SystemOptimizerModule.Properties;
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels.GameBoosterSubViewModel
{
    public class GameBoosterListViewModel : CustomizeListViewModel
    {
        /// <summary>
        /// Key under which this page's profile and default list are read and written through
        /// _model. Subclasses set it in their constructors before any model call.
        /// </summary>
        public Core.Model.DataStructure.Enums.SystemOptimizer.GameBoosterCategory _thisCategory { get; set; }

        /// <summary>
        /// Set to true by subclasses at the end of their loading task.
        /// </summary>
        public bool Initialized;

        protected ISystemOptimizerModel _model;

        private string _selectCountString;
        public string SelectCountString
        {
            get => _selectCountString;
            set => SetProperty(ref _selectCountString, value);
        }
        private HeaderSortViewModel _headerSortVM;
        public HeaderSortViewModel HeaderSortVM
        {
            get => _headerSortVM;
            set => SetProperty(ref _headerSortVM, value);
        }
        private Thickness _splitLine1_Margin;
        public Thickness SplitLine1_Margin
        {
            get => _splitLine1_Margin;
            set => SetProperty(ref _splitLine1_Margin, value);
        }
        private Thickness _splitLine2_Margin;
        public Thickness SplitLine2_Margin
        {
            get => _splitLine2_Margin;
            set => SetProperty(ref _splitLine2_Margin, value);
        }

        /// <summary>
        /// Covers all seven ServiceControllerStatus values, so a status lookup by service status
        /// always finds a localized string.
        /// </summary>
        public System.Collections.Generic.Dictionary<ServiceControllerStatus, string> ServiceStatusTable = new System.Collections.Generic.Dictionary<ServiceControllerStatus, string>() {
            { ServiceControllerStatus.Paused, Resources.Text_ServiceStatus_Paused },
            { ServiceControllerStatus.Stopped, Resources.Text_ServiceStatus_Stopped},
            { ServiceControllerStatus.Running, Resources.Text_ServiceStatus_Running },
            { ServiceControllerStatus.StopPending, Resources.Text_ServiceStatus_StopPending },
            { ServiceControllerStatus.ContinuePending, Resources.Text_ServiceStatus_ContinuePending },
            { ServiceControllerStatus.StartPending, Resources.Text_ServiceStatus_StartPending },
            { ServiceControllerStatus.PausePending, Resources.Text_ServiceStatus_PausePending }
        };

        /// <summary>
        /// Holds the default ids read back from storage. ReloadDefaultSettings checks rows against
        /// it.
        /// </summary>
        private System.Collections.Generic.List<string> _defaultDataList = new System.Collections.Generic.List<string>();

        public virtual string Description { get; }

        public GameBoosterListViewModel()
        { 
            // Hands SortDataList to the header sort view model; subclasses request a sort through
            // SortCommandControl.
            HeaderSortVM = new HeaderSortViewModel(SortDataList);
        }

        /// <summary>
        /// Sorts a copy of the rows and replaces ListData with a new collection instead of
        /// reordering the bound one in place. A HEAD_SORT value without a case leaves the order as
        /// it was, but ListData is still replaced.
        /// </summary>
        public void SortDataList(HEAD_SORT logic)
        {
            var listResult = ListData.ToList();
            var sortedList = new System.Collections.ObjectModel.ObservableCollection<BasicDataItem>();

            switch (logic)
            {
                case HEAD_SORT.NAME_INCREASE:
                    listResult.Sort((x, y) => { return x.MenuName.CompareTo(y.MenuName); });
                    break;
                case HEAD_SORT.NAME_DECREASE:
                    listResult.Sort((x, y) => { return y.MenuName.CompareTo(x.MenuName); });
                    break;
                case HEAD_SORT.MEM_SIZE_INCREASE:
                    // Memory ordering compares SizeObj.ActualSize, the byte size of each row.
                    listResult.Sort((x, y) => { return x.SizeObj.ActualSize.CompareTo(y.SizeObj.ActualSize); });
                    break;
                case HEAD_SORT.MEM_SIZE_DECREASE:
                    listResult.Sort((x, y) => { return y.SizeObj.ActualSize.CompareTo(x.SizeObj.ActualSize); });
                    break;
            }

            listResult.ForEach(item => sortedList.Add(item));
            ListData = sortedList;
        }

        protected override void ItemClick(string obj)
        {
            base.ItemClick(obj);
            // The count is refreshed after the base handling, so it includes this click's change.
            UpdateSelectionCount();

            var targetItem = ListData.FirstOrDefault(item => item.ItemId == obj);
            // The row's check state after the base handling decides whether its id is added to the
            // profile or removed from it.
            if (targetItem.IsItemChecked == true)
            {
                _model.AddBoostItem(_thisCategory, targetItem.ItemId);
            }
            else
            {
                _model.RemoveBoostItem(_thisCategory, targetItem.ItemId);
            }
        }

        protected override void SelectAllEvent(bool isSelectAll)
        {
            base.SelectAllEvent(isSelectAll);

            // Every row's id is written to the model for the new select-all state, whether or not
            // it already matched.
            foreach (var item in ListData)
            {
                if (isSelectAll)
                {
                    _model.AddBoostItem(_thisCategory, item.ItemId);
                }
                else
                {
                    _model.RemoveBoostItem(_thisCategory, item.ItemId);
                }
            }
        }

        protected override void UpdateSelectionCount()
        {
            base.UpdateSelectionCount();
            // Fills the localized format with the checked count and the total; for example 3 and
            // 10 for three of ten rows.
            SelectCountString = string.Format(Resources.Text_ItemSelectedCountString, SelectCount, ListData.Count);
        }

        protected void SetDefaultListFromStorage(System.Collections.Generic.List<string> dataList)
        {
            // The given list is first saved as this category's default, and then the stored
            // default is read back into _defaultDataList.
            _model.SaveDefaultGameBoosterData(_thisCategory, dataList);
            _defaultDataList = _model.GetDefaultGameBoosterData(_thisCategory);
        }

        /// <summary>
        /// Subclasses return their loading task; the base returns null.
        /// </summary>
        public virtual Task InitializeData()
        {
            return null;
        }

        public virtual void ReloadProfileSettings()
        {
            // Posted to the dispatcher because the subclass loading tasks call this from a worker
            // thread while the rows are bound to the UI.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var profileList = _model.GetProfileData(_thisCategory);

                foreach (var item in ListData)
                {
                    // Only the check marks change here; the profile in the model is read but not
                    // written.
                    item.IsItemChecked = false;
                    if (profileList.Contains(item.ItemId))
                    {
                        item.IsItemChecked = true;
                    }

                }

                ignoreBinding = true;
                // True when every row is checked, including the empty case (0 rows, 0 checked).
                SelectAll = GetCheckedItems().Count == ListData.Count;

                UpdateSelectionCount();
            }));
        }

        public virtual void ReloadDefaultSettings()
        {
            // Unlike ReloadProfileSettings, this runs on the calling thread and writes every row
            // back to the model. Ids in the default list are added and all others are removed.
            foreach (var item in ListData)
            {
                if (_defaultDataList.Contains(item.ItemId))
                {
                    item.IsItemChecked = true;
                    _model.AddBoostItem(_thisCategory, item.ItemId);
                }
                else
                {
                    item.IsItemChecked = false;
                    _model.RemoveBoostItem(_thisCategory, item.ItemId);
                }
            }

            ignoreBinding = true;
            SelectAll = GetCheckedItems().Count == ListData.Count;

            UpdateSelectionCount();
        }

        /// <summary>
        /// Returns a new empty list in the base.
        /// </summary>
        public virtual System.Collections.Generic.List<string> GetCustomizeDefault()
        {
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Empty in the base; the process page overrides it to merge updated process data.
        /// </summary>
        public virtual void UpdateListData(object obj)
        {
            
        }
    }
}
