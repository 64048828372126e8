/*
 * Backs a list control made of a row of top filter buttons, a list of data items and a row of
 * bottom buttons. Clicking a top button marks it checked and filters the items, showing those
 * whose Filter contains the checked button's MenuData; any change to the item collection runs the
 * same filter again. Items built by AddData carry this view model's rename, duplicate, delete,
 * key, lost-focus and mouse commands, so user actions in the view come back here. Results go to
 * the owner through public delegate fields: clicks, selection changes, hover-button presses and
 * the Begin, Process and End stages of a drag. EnableDragging and EnableSelecting switch
 * behaviour, and rename state is held between the rename button and the Escape key.
 */
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class OmenListControlViewModel : BindableBase
    {
        //--------Button List---------//
        private bool _isTopButtonCollectionVisible = true;
        public bool IsTopButtonCollectionVisible
        {
            get
            {
                return _isTopButtonCollectionVisible;
            }
            set
            {
                SetProperty(ref _isTopButtonCollectionVisible, value);
            }
        }

        private ObservableCollection<IMenuItem> _topButtonCollection;
        /// <summary>
        /// Created on first read so bindings never get null. If it is set to null, the next read
        /// creates a new empty collection.
        /// </summary>
        public ObservableCollection<IMenuItem> TopButtonCollection
        {
            get
            {
                if (_topButtonCollection == null)
                {
                    _topButtonCollection = new ObservableCollection<IMenuItem>();
                }
                return _topButtonCollection;
            }
            set
            {
                SetProperty(ref _topButtonCollection, value);
            }
        }

        private DelegateCommand<object> _topButtonCommand;
        public DelegateCommand<object> TopButtonCommand => _topButtonCommand ?? (_topButtonCommand = new DelegateCommand<object>(TopButtonClick));

        /// <summary>
        /// Only checks the clicked button and never unchecks the others. If several are checked,
        /// UpdateDataList filters by the first checked one in collection order.
        /// </summary>
        private void TopButtonClick(object param)
        {
            MenuItem newTopButton = param as MenuItem;
            newTopButton.MenuChecked = true;
            UpdateDataList();
            TopButtonClickHandler?.Invoke(newTopButton);
        }

        public delegate void MenuItemDelegate(MenuItem menuItem);

        /// <summary>
        /// These are plain delegate fields, not events. Assigning one replaces the previous
        /// handler, and leaving it null means no callback is made.
        /// </summary>
        public MenuItemDelegate TopButtonClickHandler;
        public MenuItemDelegate BottomButtonClickHandler;

        //--------Data List---------//
        private OmenListMenuItem _dataList;
        /// <summary>
        /// Created on first read with an empty collection and SelectedDataIndex -1, meaning no
        /// selection, and hooked so collection changes refilter the items.
        /// </summary>
        public OmenListMenuItem DataList
        {
            get
            {
                if (_dataList == null)
                {
                    _dataList = new OmenListMenuItem
                    {
                        DataCollection = new OmenListDataObservableCollection<OmenListDataMenuItem>(),
                        SelectedDataIndex = -1
                    };
                    _dataList.DataCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnDataCollectionChanged);
                }
                return _dataList;
            }
            set
            {
                // The handler is removed from the old collection before the swap and added to the
                // new one, so only the current collection triggers refiltering. If the new list
                // has no DataCollection, nothing is hooked and the getter will not build one.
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
        /// Runs on every add, remove, replace or reset. An item added by AddData therefore gets its
        /// visibility from the checked top button at once.
        /// </summary>
        protected void OnDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDataList();
        }

        private DelegateCommand<object> _renameButtonCommand;
        public DelegateCommand<object> RenameButtonCommand => _renameButtonCommand ?? (_renameButtonCommand = new DelegateCommand<object>(RenameButtonClick));

        /// <summary>
        /// Switches the item between read-only and editing. On entering edit mode, the item and its
        /// current name are saved so Escape can restore the name. Pressing the button again during
        /// editing makes the item read-only without raising the Rename callback.
        /// </summary>
        private void RenameButtonClick(object param)
        {
            (param as OmenListDataMenuItem).IsMenuNameReadOnly = !(param as OmenListDataMenuItem).IsMenuNameReadOnly;
            if (!(param as OmenListDataMenuItem).IsMenuNameReadOnly)
            {
                _renamingItem = param as OmenListDataMenuItem;
                _nameBeforeRename = _renamingItem.MenuName;
            }
        }

        /// <summary>
        /// Holds only the item that most recently entered edit mode, with the name it had at that
        /// moment.
        /// </summary>
        private OmenListDataMenuItem _renamingItem;
        private string _nameBeforeRename;

        private DelegateCommand<object> _duplicateButtonCommand;
        public DelegateCommand<object> DuplicateButtonCommand => _duplicateButtonCommand ?? (_duplicateButtonCommand = new DelegateCommand<object>(DuplicateButtonClick));

        private void DuplicateButtonClick(object param)
        {
            OmenListDataMenuItem hoveredButtonItem = param as OmenListDataMenuItem;
            DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Duplicate, hoveredButtonItem);
        }

        private DelegateCommand<object> _deleteButtonCommand;
        public DelegateCommand<object> DeleteButtonCommand => _deleteButtonCommand ?? (_deleteButtonCommand = new DelegateCommand<object>(DeleteButtonClick));

        /// <summary>
        /// Does not remove the item itself. Removal happens through DeleteData.
        /// </summary>
        private void DeleteButtonClick(object param)
        {
            OmenListDataMenuItem hoveredButtonItem = param as OmenListDataMenuItem;
            DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Delete, hoveredButtonItem);
        }

        private DelegateCommand<KeyEventArgs> _renameKeyEventCommand;
        public DelegateCommand<KeyEventArgs> RenameKeyEventCommand => _renameKeyEventCommand ?? (_renameKeyEventCommand = new DelegateCommand<KeyEventArgs>(OnRenameKeyEvent));

        /// <summary>
        /// Finds the item through the DataContext of the TextBox that raised the key event, and
        /// ignores keys unless that item is being edited. Return ends editing and raises the Rename
        /// callback. Escape ends editing with no callback. Other keys do nothing.
        /// </summary>
        private void OnRenameKeyEvent(KeyEventArgs param)
        {
            OmenListDataMenuItem omenListDataMenuItem = (param.Source as TextBox).DataContext as OmenListDataMenuItem;
            if (!omenListDataMenuItem.IsMenuNameReadOnly)
            {
                switch (param.Key)
                {
                    case Key.Return:
                        omenListDataMenuItem.IsMenuNameReadOnly = true;
                        DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Rename, omenListDataMenuItem);
                        break;
                    case Key.Escape:
                        {
                            // The saved name is used only if this item is the one recorded by
                            // RenameButtonClick. Example: "Profile A" enters edit mode, the user
                            // types "B", then presses Escape, and MenuName is "Profile A" again.
                            // For any other item the current name is kept.
                            String prevMenuName = (_renamingItem == omenListDataMenuItem) ? _nameBeforeRename : omenListDataMenuItem.MenuName;
                            omenListDataMenuItem.IsMenuNameReadOnly = true;
                            omenListDataMenuItem.MenuName = prevMenuName;
                            break;
                        }
                }
            }
        }

        private DelegateCommand<RoutedEventArgs> _renameLostFocusCommand;
        public DelegateCommand<RoutedEventArgs> RenameLostFocusCommand => _renameLostFocusCommand ?? (_renameLostFocusCommand = new DelegateCommand<RoutedEventArgs>(OnRenameLostFocus));

        /// <summary>
        /// Ends editing the same way as Return. Because Return has already made the item read-only,
        /// a focus loss after Return fails the check below and does not raise Rename a second time.
        /// </summary>
        private void OnRenameLostFocus(RoutedEventArgs param)
        {
            OmenListDataMenuItem omenListDataMenuItem = (param.Source as TextBox).DataContext as OmenListDataMenuItem;
            if (!omenListDataMenuItem.IsMenuNameReadOnly)
            {
                omenListDataMenuItem.IsMenuNameReadOnly = true;
                DataHoverButtonClickHandler?.Invoke(OmenListDataHoverButton.Rename, omenListDataMenuItem);
            }
        }

        /// <summary>
        /// _isMouseDragging is true from drag Begin until End. _mouseDownPoint is the press
        /// position relative to the element that raised the event.
        /// </summary>
        protected bool _isMouseDragging = false;
        protected Point _mouseDownPoint;

        private DelegateCommand<MouseEventArgs> _mouseEventCommand;
        public DelegateCommand<MouseEventArgs> MouseEventCommand => _mouseEventCommand ?? (_mouseEventCommand = new DelegateCommand<MouseEventArgs>(OnMouseEvent));

        protected virtual void OnMouseEvent(MouseEventArgs args)
        {
            var dataItem = args.Source as FrameworkElement;
            Point currentPoint = args.GetPosition(dataItem);

            // Routed events are compared by name, so the bubbling and preview forms of each mouse
            // event are handled the same way.
            if ((args.RoutedEvent.Name == UIElement.MouseLeftButtonDownEvent.Name) ||
                (args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonDownEvent.Name))
            {
                _mouseDownPoint = currentPoint;
            }
            else if ((args.RoutedEvent.Name == UIElement.MouseMoveEvent.Name) ||
                (args.RoutedEvent.Name == UIElement.PreviewMouseMoveEvent.Name))
            {
                // Moves count only while the left button is held and dragging is enabled. A drag
                // already in progress stops getting Process reports if dragging is disabled, but a
                // release still ends it.
                if ((args.LeftButton == MouseButtonState.Pressed) && _isDraggingEnabled)
                {
                    if (!_isMouseDragging)
                    {
                        OmenListDataMenuItem dataItemToDrag = dataItem.DataContext as OmenListDataMenuItem;

                        // A drag does not start while the item is being renamed. Any movement from
                        // the press point starts it, with no threshold: a press at (10,5) followed
                        // by a move to (10,6) begins a drag.
                        if (dataItemToDrag.IsMenuNameReadOnly && !currentPoint.Equals(_mouseDownPoint))
                        {
                            _isMouseDragging = true;
                            DataList.DraggedData = dataItemToDrag;
                            DataDragHandler?.Invoke(DragState.Begin, args, DataList.DraggedData);
                            // Capturing the mouse sends later moves and the release to this
                            // element even when the pointer leaves it.
                            dataItem.CaptureMouse();
                        }
                    }
                    else
                    {
                        DataDragHandler?.Invoke(DragState.Process, args, DataList.DraggedData);
                    }
                }
            }
            else if ((args.RoutedEvent.Name == UIElement.MouseLeftButtonUpEvent.Name) ||
                (args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonUpEvent.Name) ||
                (args.RoutedEvent.Name == UIElement.MouseLeaveEvent.Name))
            {
                // A release, or leaving the element, during a drag reports End and then clears
                // DraggedData.
                if (_isMouseDragging)
                {
                    _isMouseDragging = false;
                    DataDragHandler?.Invoke(DragState.End, args, DataList.DraggedData);
                    DataList.DraggedData = null;
                }
                else if (args.RoutedEvent.Name != UIElement.MouseLeaveEvent.Name)
                {
                    if (_isSelectingEnabled)
                    {
                        OmenListDataMenuItem previousSelectedData = DataList.SelectedData;
                        DataList.SelectedData = dataItem.DataContext as OmenListDataMenuItem;
                        // The selection callback fires only when the selection changes. Clicking
                        // the item that is already selected raises nothing.
                        if (previousSelectedData != DataList.SelectedData)
                        {
                            DataListSelectionChangeHandler?.Invoke(DataList.SelectedData);
                        }
                    }
                    else
                    {
                        DataClickHandler?.Invoke(dataItem.DataContext as OmenListDataMenuItem);
                    }
                }

                if (dataItem.IsMouseCaptured)
                {
                    dataItem.ReleaseMouseCapture();
                }
            }

            // Every event is marked handled, including those no branch acted on, so it is not
            // passed on to further handlers along its route.
            args.Handled = true;
        }

        private ObservableCollection<IMenuItem> _bottomButtonCollection;
        /// <summary>
        /// Created on first read, like TopButtonCollection.
        /// </summary>
        public ObservableCollection<IMenuItem> BottomButtonCollection
        {
            get
            {
                if (_bottomButtonCollection == null)
                {
                    _bottomButtonCollection = new ObservableCollection<IMenuItem>();
                }
                return _bottomButtonCollection;
            }
            set
            {
                SetProperty(ref _bottomButtonCollection, value);
            }
        }

        private DelegateCommand<object> _bottomButtonCommand;
        public DelegateCommand<object> BottomButtonCommand => _bottomButtonCommand ?? (_bottomButtonCommand = new DelegateCommand<object>(BottomButtonClick));

        /// <summary>
        /// Forwards the button to the owner without changing any checked state.
        /// </summary>
        private void BottomButtonClick(object param)
        {
            MenuItem menuItem = param as MenuItem;

            BottomButtonClickHandler?.Invoke(menuItem);
        }

        public OmenListControlViewModel()
        {

        }

        protected virtual void UpdateDataList()
        {
            // If no top button is checked, item visibility is left as it is. Example: a checked
            // button with MenuData "Game" shows an item whose Filter is {"Game","Audio"} and hides
            // one whose Filter is {"Audio"}. The match uses case-sensitive string equality.
            IMenuItem topButton = TopButtonCollection.Where(x => x.MenuChecked).FirstOrDefault();
            if (topButton != null)
            {
                foreach (var dataItem in DataList.DataCollection)
                {
                    dataItem.MenuVisibility = dataItem.Filter.Contains(topButton.MenuData);
                }
            }
        }

        /// <summary>
        /// New items start read-only. Their hover buttons are, in order, rename, duplicate and
        /// delete, each bound to this view model's commands, and the flags hide individual hover
        /// buttons. Adding the item triggers OnDataCollectionChanged, so its visibility is already
        /// set when it is returned.
        /// </summary>
        public OmenListDataMenuItem AddData(string menuName, string menuData, ObservableCollection<string> filter, ObservableCollection<IMenuItem> indicatorCollection = null, bool menuEnabled = true, object rawData = null, bool isRenameButtonVisible = true, bool isDuplicateButtonVisible = true, bool isDeleteButtonVisible = true)
        {
            OmenListDataMenuItem omenListDataMenuItem = new OmenListDataMenuItem();
            omenListDataMenuItem.MenuName = menuName;
            omenListDataMenuItem.MenuData = menuData;
            omenListDataMenuItem.MenuEnabled = menuEnabled;
            omenListDataMenuItem.Filter = filter;
            omenListDataMenuItem.IndicatorCollection = indicatorCollection;
            omenListDataMenuItem.RawData = rawData;
            omenListDataMenuItem.IsMenuNameReadOnly = true;
            omenListDataMenuItem.HoverCollection = new ObservableCollection<IMenuItem>
            {
                new MenuItem{MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit.png", MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_edit_hover.png", MenuObjCommand = RenameButtonCommand, MenuVisibility = isRenameButtonVisible},
                new MenuItem{MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate.png", MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_duplicate_hover.png", MenuObjCommand = DuplicateButtonCommand, MenuVisibility = isDuplicateButtonVisible},
                new MenuItem{MenuImage = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete.png", MenuImagePressed = "/IXVEVO.Omen.Core.UI.Common;component/Assets/OMENList/icon_delete_hover.png", MenuObjCommand = DeleteButtonCommand, MenuVisibility = isDeleteButtonVisible},
            };
            omenListDataMenuItem.RenameKeyUpCommand = RenameKeyEventCommand;
            omenListDataMenuItem.RenameLostFocusCommand = RenameLostFocusCommand;
            omenListDataMenuItem.MouseEventCommand = MouseEventCommand;

            DataList.DataCollection.Add(omenListDataMenuItem);
            return omenListDataMenuItem;
        }

        public virtual Boolean DeleteData(OmenListDataMenuItem dataItem)
        {
            // Returns false if the item is not in the collection. A successful removal also
            // refilters the items.
            return DataList.DataCollection.Remove(dataItem);
        }

        public delegate void OmenListDataMenuItemDelegate(OmenListDataMenuItem dataItem);

        public OmenListDataMenuItemDelegate DataListSelectionChangeHandler;

        public OmenListDataMenuItemDelegate DataClickHandler;

        public delegate void DataHoverButtonDelegate(OmenListDataHoverButton button, OmenListDataMenuItem dataItem);

        public DataHoverButtonDelegate DataHoverButtonClickHandler;

        public delegate void DataDragDelegate(DragState state, MouseEventArgs args, OmenListDataMenuItem dataItem);

        public DataDragDelegate DataDragHandler;

        public void EnableDragging(Boolean enabled = true)
        {
            _isDraggingEnabled = enabled;
        }

        /// <summary>
        /// Disabling also clears the selection. Enabling leaves the selection as it is. While
        /// selection is disabled, a click raises DataClickHandler instead.
        /// </summary>
        public void EnableSelecting(Boolean enabled = true)
        {
            _isSelectingEnabled = enabled;

            if (!enabled)
            {
                UnselectAllDataItems();
            }
        }

        /// <summary>
        /// Uses -1, the same value a new DataList starts with, to mean no selection. Subclasses can
        /// override this to clear more state.
        /// </summary>
        protected virtual void UnselectAllDataItems()
        {
            DataList.SelectedDataIndex = -1;
        }

        /// <summary>
        /// Dragging is off until EnableDragging is called. Selecting is on by default.
        /// </summary>
        public Boolean _isDraggingEnabled;
        protected Boolean _isSelectingEnabled = true;
    }
}
