/*
 * Holds a list of checkable items with a select-all toggle and a count of checked items. Items are
 * added on the UI dispatcher and share one click command keyed by item id. A click flips the
 * matching items, recomputes SelectAll without letting its setter re-apply the value to every
 * item, and refreshes the count. Changing SelectAll from the view checks or unchecks every item.
 * Each count refresh is also passed, as a string, to an optional callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IXVEVO.Omen.SystemOptimizerModule.Models;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.SystemOptimizerModule.ViewModels
{
    public class CustomizeListViewModel: BindableBase
    {
        /// <summary>
        /// When true, the next SelectAll assignment skips SelectAllEvent and clears this flag.
        /// Without it, unchecking one item in a fully checked list would set SelectAll to false and
        /// uncheck all of them.
        /// </summary>
        protected bool ignoreBinding;

        #region BindableProperty

        private bool _selectAll;
        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                SetProperty(ref _selectAll, value);
                if (ignoreBinding)
                {
                    ignoreBinding = false;
                    return;
                }
                // This runs even when the value did not change, so setting it again re-applies the
                // state to every item.
                SelectAllEvent(value);
            }
        }

        private int _selectCount = 0;
        public int SelectCount
        {
            get => _selectCount;
            set => SetProperty(ref _selectCount, value);
        }

        private ObservableCollection<BasicDataItem> _listData;
        public ObservableCollection<BasicDataItem> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }

        private DataTemplate _listDataTemplate;
        public DataTemplate ListDataTemplate
        {
            get => _listDataTemplate;
            set => SetProperty(ref _listDataTemplate, value);
        }

        private DataTemplate _headerTemplate = null;
        public DataTemplate HeaderTemplate
        {
            get => _headerTemplate;
            set => SetProperty(ref _headerTemplate, value);
        }
        #endregion

        #region Binding Commands

        private DelegateCommand<string> _itemClickCommand;
        public DelegateCommand<string> ItemClickCommand => _itemClickCommand ?? (_itemClickCommand = new DelegateCommand<string>(ItemClick));

        /// <summary>
        /// Set by the owner and invoked with the new checked count as text, for example "3".
        /// </summary>
        public DelegateCommand<string> ItemSelectChangeCallback;
        #endregion

        public CustomizeListViewModel()
        {
            if (ListData == null)
            {
                ListData = new ObservableCollection<BasicDataItem>();
            }
        }

        protected virtual void AddListItem(BasicDataItem item)
        {
            // BeginInvoke queues the add rather than running it, so callers on any thread return
            // before the item appears in ListData.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                item.MenuCommand = ItemClickCommand;
                ListData.Add(item);
            }));
        }

        /// <summary>
        /// Every item with the matching id is toggled, so duplicate ids flip together. Since
        /// IsItemChecked is nullable, negating null leaves it null.
        /// </summary>
        protected virtual void ItemClick(string obj)
        {
            string itemId = (string) obj;
            foreach (var item in ListData)
            {
                if (item.ItemId == itemId)
                {
                    item.IsItemChecked = (bool?) !item.IsItemChecked;
                }
            }

            var checkedItems = ListData.Where((item) => item.IsItemChecked == true).ToList();
            ignoreBinding = true;
            // For example, with three items of which two are checked, checking the third makes 3
            // equal 3 and sets SelectAll to true.
            SelectAll = checkedItems.Count == ListData.Count ? true : false;
            UpdateSelectionCount();
        }

        protected virtual void SelectAllEvent(bool isSelectAll)
        {
            ListData.ToList().ForEach(item =>
            {
                item.IsItemChecked = isSelectAll;
            });
            UpdateSelectionCount();
        }

        public List<string> GetCheckedItems()
        {
            // Only items explicitly true are returned, and unchecked or null items are left out.
            return ListData.Where(Item => Item.IsItemChecked==true).Select((Item) => Item.ItemId).ToList();
        }

        protected virtual void UpdateSelectionCount()
        {
            SelectCount = ListData.Where((Item) => Item.IsItemChecked == true).Select(Item => Item.ItemId).ToList().Count;
            ItemSelectChangeCallback?.Execute(SelectCount.ToString());
        }
    }
}
