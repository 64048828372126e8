/*
 * Extends OmenListControlViewModel to show data items grouped under categories. Category filtering
 * uses a combo box whose first entry, "All", shows every category; each later entry shows one
 * category, matched by position. Routed mouse events from item rows drive dragging through
 * DataDragHandler, committing a pending rename, and either selection or plain click handlers.
 * UpdateDataList hides items by the checked top button and the search text. Categories must exist,
 * through AddCategory or AddCategories, before AddData can place items in them. Both the category
 * collection and each category's item collection report to OnDataCollectionChanged.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.Utilities;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class OmenListControlViewModelV2 : OmenListControlViewModel
    {
        private OmenListMenuItemV2 _dataList;
        public OmenListMenuItemV2 DataList
        {
            get
            {
                if (_dataList == null)
                {
                    // Created lazily with SelectedDataIndex -1 so nothing starts selected; the
                    // setter moves the collection-changed handler to a list assigned later.
                    _dataList = new OmenListMenuItemV2
                    {
                        DataCollection = new ObservableCollection<OmenListTwoLevelMenuItem>(),
                        SelectedDataIndex = -1
                    };
                    _dataList.DataCollection.CollectionChanged += OnDataCollectionChanged;
                }
                return _dataList;
            }
            set
            {
                // The handler is detached from the old collection before the swap, so a list that
                // has been replaced stops triggering OnDataCollectionChanged.
                if (_dataList?.DataCollection != null)
                {
                    _dataList.DataCollection.CollectionChanged -= OnDataCollectionChanged;
                }
                SetProperty(ref _dataList, value);
                if (_dataList?.DataCollection != null)
                {
                    _dataList.DataCollection.CollectionChanged += OnDataCollectionChanged;
                }
            }
        }

        /// <summary>
        /// Every mouse event from an item row arrives here. A down event stores the press point. A
        /// move with the left button pressed begins or continues a drag. An up or leave event ends
        /// a drag; an up event with no drag counts as a click.
        /// </summary>
        protected override void OnMouseEvent(MouseEventArgs args)
        {
            var ctrl = args.Source as FrameworkElement;
            var point = args.GetPosition(ctrl);
            if (args.RoutedEvent.Name == UIElement.MouseLeftButtonDownEvent.Name
                || args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonDownEvent.Name)
            {
                // The press point is kept so a later move can tell whether the pointer has
                // actually moved before a drag begins.
                _mouseDownPoint = point;
            }
            else if (args.RoutedEvent.Name == UIElement.MouseMoveEvent.Name
                     || args.RoutedEvent.Name == UIElement.PreviewMouseMoveEvent.Name)
            {
                // Drag
                if (args.LeftButton == MouseButtonState.Pressed
                    && _isDraggingEnabled)
                {
                    // A drag begins only on the first move that lands at a point different from
                    // the press point, and only when the item is not being renamed
                    // (IsMenuNameReadOnly is true). A one-pixel move is enough.
                    if (!_isMouseDragging)
                    {
                        var data = ctrl.DataContext as OmenListDataMenuItem;
                        if (data.IsMenuNameReadOnly && !point.Equals(_mouseDownPoint))
                        {
                            _isMouseDragging = true;
                            DataList.DraggedData = data;
                            DataDragHandler?.Invoke(DragState.Begin, args, DataList.DraggedData);
                            // Capturing the mouse keeps move and up events coming to this element
                            // even after the pointer leaves it, so the drag can be continued and
                            // ended.
                            ctrl.CaptureMouse();
                        }
                    }
                    else
                    {
                        DataDragHandler?.Invoke(DragState.Process, args, DataList.DraggedData);
                    }
                }
            }
            else if (args.RoutedEvent.Name == UIElement.MouseLeftButtonUpEvent.Name
                     || args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonUpEvent.Name
                     || args.RoutedEvent.Name == UIElement.MouseLeaveEvent.Name)
            {
                // A leave event also ends a drag, but it never counts as a click; only button-up
                // events reach the click branch below.
                if (_isMouseDragging)
                {
                    _isMouseDragging = false;
                    DataDragHandler?.Invoke(DragState.End, args, DataList.DraggedData);
                    DataList.DraggedData = null;
                }
                // Click
                else if (args.RoutedEvent.Name != UIElement.MouseLeaveEvent.Name)
                {
                    // A click first commits whichever item is being renamed. The first item found
                    // with an editable name, searching categories in order, is set back to
                    // read-only and reported as Rename, and the click selects nothing else.
                    bool itemDone = false;
                    foreach (var cate in DataList.DataCollection)
                    {
                        var data = cate.SecondLevelMenuCollection.Where(x => !x.IsMenuNameReadOnly).FirstOrDefault();
                        if (data != null)
                        {
                            itemDone = true;
                            data.IsMenuNameReadOnly = true;
                            DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Rename, data);
                            break;
                        }
                    }
                    if (!itemDone)
                    {
                        // In selecting mode the clicked row is checked and reported as the new
                        // selection. Otherwise the click is only reported through
                        // DataClickHandler.
                        if (_isSelectingEnabled)
                        {
                            (ctrl.DataContext as OmenListDataMenuItem).MenuChecked = true;
                            DataListSelectionChangeHandler?.Invoke(ctrl.DataContext as OmenListDataMenuItem);
                        }
                        else
                        {
                            DataClickHandler?.Invoke(ctrl.DataContext as OmenListDataMenuItem);
                        }
                    }
                }
                // Capture is released on every up or leave event, whether or not a drag was in
                // progress.
                if (ctrl.IsMouseCaptured)
                {
                    ctrl.ReleaseMouseCapture();
                }
            }
            // All mouse events are marked handled, including ones no branch acted on, so they do
            // not continue routing past this control.
            args.Handled = true;
        }

        private DelegateCommand<object> _favoriteButtonCommand;
        public DelegateCommand<object> FavoriteButtonCommand
        {
            get
            {
                return _favoriteButtonCommand ?? (_favoriteButtonCommand = new DelegateCommand<object>(FavoriteButtonClick));
            }
        }

        /// <summary>
        /// If the parameter is not an OmenListDataMenuItem, null is passed on to the handler.
        /// </summary>
        private void FavoriteButtonClick(object param)
        {
            var data = param as OmenListDataMenuItem;
            DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Favorite, data);
        }

        private string _searchText;
        private DelegateCommand<System.Windows.Controls.TextChangedEventArgs> _searchTextChangedCammand;
        public DelegateCommand<System.Windows.Controls.TextChangedEventArgs> SearchTextChangedCammand
        {
            get
            {
                return _searchTextChangedCammand ?? (_searchTextChangedCammand = new DelegateCommand<System.Windows.Controls.TextChangedEventArgs>(OnSearchTextChanged));
            }
        }

        /// <summary>
        /// The latest text is stored so later UpdateDataList calls keep applying it, and the list
        /// is then filtered again right away.
        /// </summary>
        private void OnSearchTextChanged(System.Windows.Controls.TextChangedEventArgs param)
        {
            var textBox = param.Source as System.Windows.Controls.TextBox;
            _searchText = textBox.Text;
            UpdateDataList();
        }

        private ComboBoxMenuItem _categoryComboBox;
        public ComboBoxMenuItem CategoryComboBox
        {
            get
            {
                if (_categoryComboBox == null)
                {
                    // The combo box is created on first read with a single "All" entry at index 0.
                    // Every category entry added later sits after it. Styles come from application
                    // resources by key.
                    _categoryComboBox = new ComboBoxMenuItem
                    {
                        MenuName = string.Empty,
                        MenuStyle = Application.Current.Resources["CategoryComboBoxStyle"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["CategoryComboBoxItemStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(CategoryChange),
                        MenuEnabled = true
                    };

                    _categoryComboBox.MenuItemsSource = new ObservableCollection<IMenuItem>();
                    _categoryComboBox.MenuItemsSource.Add(new MenuItem
                    {
                        MenuName = Properties.Resources.Accessory_Tutorial_All
                    });
                    _categoryComboBox.MenuSelectedIndex = 0;
                }

                return _categoryComboBox;
            }
            set
            {
                SetProperty(ref _categoryComboBox, value);
            }
        }
        /// <summary>
        /// Index 0 shows every category. Index n shows only DataCollection[n - 1]; for example,
        /// index 2 shows the second category and hides the rest. This holds only while the combo
        /// entries after "All" are in the same order as DataCollection.
        /// </summary>
        private void CategoryChange(ComboBoxMenuItem param)
        {
            if (param.MenuSelectedIndex == 0)
            {
                foreach (var item in DataList.DataCollection)
                {
                    item.MenuVisibility = true;
                }
            }
            else
            {
                for (int i = 0; i < DataList.DataCollection.Count; i++)
                {
                    DataList.DataCollection[i].MenuVisibility = i == (param.MenuSelectedIndex - 1);
                }
            }
        }


        #region Override Functions

        #region Graphic
        /// <summary>
        /// An item is visible when its Filter contains the MenuData of the first checked top button
        /// and, if the search text is non-empty, its name contains that text, ignoring case. For
        /// example, an item with Filter {"A","B"} and name "Case Fan", with "B" checked and search
        /// "fan", is shown. With no top button checked, visibility is left as it is.
        /// </summary>
        protected override void UpdateDataList()
        {
            var currentType = TopButtonCollection.Where(x => x.MenuChecked).FirstOrDefault();
            if (currentType != null)
            {
                foreach (var data in DataList.DataCollection)
                {
                    foreach (var temp in data.SecondLevelMenuCollection)
                    {
                        bool showItem = temp.Filter.Contains(currentType.MenuData);
                        if (_searchText != null && _searchText.Length > 0
                            && temp.MenuName.IndexOf(_searchText, StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            showItem = false;
                        }
                        temp.MenuVisibility = showItem;
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Replaces all categories. When the set differs from the combo entries, entries other
        /// than the "All" entry are cleared; the same set keeps them and the chosen entry.
        /// AddCategory skips MenuData values that are already there.
        /// </summary>
        public void AddCategories(Dictionary<string, string> categories)
        {
            DataList.DataCollection.Clear();
            // The comparison is order-sensitive. Combo entries [All, x, y] against category values
            // [x, y] are kept. Against [y, x] they are cleared down to "All" and rebuilt in the
            // new order. The selected index is not touched here; UpdateCategory reapplies it.
            if (!CategoryComboBox.MenuItemsSource.Skip(1).Select(x => x.MenuData).SequenceEqual(categories.Values))
            {
                while (CategoryComboBox.MenuItemsSource.Count > 1)
                {
                    CategoryComboBox.MenuItemsSource.Remove(CategoryComboBox.MenuItemsSource.Last());
                }
            }
            foreach (var pair in categories)
            {
                AddCategory(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Each category is appended with its own empty item collection and starts visible. A combo
        /// entry is added only when no entry already has the same MenuData, which is why
        /// AddCategories can keep its existing entries.
        /// </summary>
        public void AddCategory(string menuName, string menuData, bool menuChecked = true)
        {
            OmenListTwoLevelMenuItem category = new OmenListTwoLevelMenuItem();
            category.MenuVisibility = true;
            category.TopLevelMenuItem = new MenuItem
            {
                MenuName = menuName,
                MenuData = menuData,
                MenuChecked = menuChecked,
            };
            category.SecondLevelMenuCollection = new OmenListDataObservableCollection<OmenListDataMenuItem>();
            // Hooking the item collection makes items added or removed inside a category reach the
            // same handler as changes to the category list itself.
            category.SecondLevelMenuCollection.CollectionChanged += OnDataCollectionChanged;
            DataList.DataCollection.Add(category);

            if (!CategoryComboBox.MenuItemsSource.Any(x => x.MenuData == menuData))
            {
                CategoryComboBox.MenuItemsSource.Add(new MenuItem
                {
                    MenuName = menuName,
                    MenuData = menuData
                });
            }
        }

        /// <summary>
        /// Removes the first category and the first combo entry whose MenuData matches. Either one
        /// can be missing without error. The category's items go with it.
        /// </summary>
        public void DeleteCategory(string menuData)
        {
            var categoryToDelete = DataList.DataCollection.Where(x => x.TopLevelMenuItem.MenuData == menuData).FirstOrDefault();
            if (categoryToDelete != null)
            {
                DataList.DataCollection.Remove(categoryToDelete);
            }

            var comboItemToDelete = CategoryComboBox.MenuItemsSource.Where(x => x.MenuData == menuData).FirstOrDefault();
            if (comboItemToDelete != null)
            {
                CategoryComboBox.MenuItemsSource.Remove(comboItemToDelete);
            }
        }

        /// <summary>
        /// Reapplies the current combo selection to the categories. This matters after they are
        /// rebuilt, because AddCategory makes each one visible.
        /// </summary>
        public void UpdateCategory()
        {
            CategoryChange(CategoryComboBox);
        }

        /// <summary>
        /// This hides the base single-level AddData. With the error flag set, calls through a
        /// variable of this type fail to compile. A call through a base-class reference still
        /// reaches the base method, because `new` only hides it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete(message:"NotSupported",true)]
        public new OmenListDataMenuItem AddData(string menuName,
                                  string menuData,
                                  ObservableCollection<string> filter,
                                  ObservableCollection<IMenuItem> indicatorCollection = null,
                                  bool menuEnabled = true,
                                  object rawData = null,
                                  bool isRenameButtonVisible = true,
                                  bool isDuplicateButtonVisible = true,
                                  bool isDeleteButtonVisible = true)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null when no category has the given MenuData. A new item starts unchecked by
        /// this code and not in rename mode. It gets rename, duplicate and delete hover buttons, in
        /// that order, wired to the base commands. Its visibility is not filtered until the next
        /// UpdateDataList.
        /// </summary>
        public OmenListDataMenuItem AddData(string categoryMenuData,
                          string menuName,
                          string menuData,
                          ObservableCollection<string> filter,
                          ObservableCollection<IMenuItem> indicatorCollection = null,
                          bool menuEnabled = true,
                          object rawData = null,
                          bool isRenameButtonVisible = true,
                          bool isDuplicateButtonVisible = true,
                          bool isDeleteButtonVisible = true)
        {
            var category = DataList.DataCollection.Where(x => x.TopLevelMenuItem.MenuData == categoryMenuData).FirstOrDefault();
            if (category == null)
            {
                return null;
            }

            var addData = new OmenListDataMenuItem();
            addData.MenuName = menuName;
            addData.MenuData = menuData;
            addData.MenuEnabled = menuEnabled;
            addData.Filter = filter;

            addData.IndicatorCollection = indicatorCollection;

            addData.RawData = rawData;
            addData.IsMenuNameReadOnly = true;
            addData.HoverCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit_hover.png",
                    MenuObjCommand = RenameButtonCommand,
                    MenuVisibility = isRenameButtonVisible,
                },
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate_hover.png",
                    MenuObjCommand = DuplicateButtonCommand,
                    MenuVisibility = isDuplicateButtonVisible
                },
                new MenuItem
                {
                    MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete.png",
                    MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete_hover.png",
                    MenuObjCommand = DeleteButtonCommand,
                    MenuVisibility = isDeleteButtonVisible,
                },
            };
            addData.FavoriteCommand = FavoriteButtonCommand;
            addData.RenameKeyUpCommand = RenameKeyEventCommand;
            addData.RenameLostFocusCommand = RenameLostFocusCommand;
            addData.MouseEventCommand = MouseEventCommand;
            category.SecondLevelMenuCollection.Add(addData);
            return addData;
        }

        /// <summary>
        /// Removes the item from every category that contains it and returns true if at least one
        /// removal happened.
        /// </summary>
        public override bool DeleteData(OmenListDataMenuItem dataItem)
        {
            bool result = false;
            foreach (var item in DataList.DataCollection)
            {
                if (item.SecondLevelMenuCollection.Contains(dataItem))
                {
                    item.SecondLevelMenuCollection.Remove(dataItem);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the check mark across all categories, not only the one holding the last
        /// selection.
        /// </summary>
        protected override void UnselectAllDataItems()
        {
            // Remove Checked status of the previous selected list item
            foreach (var category in DataList.DataCollection)
                foreach (var data in category.SecondLevelMenuCollection)
                    data.MenuChecked = false;
        }
    }
}
