/*
 * Backs a clickable keyboard picture. KeyboardControlViewModel holds the key shapes in
 * KeyCollection, and each KeyboardKeyMenuItem describes one key's outline, hit rectangles and
 * brushes. SetKeyboardLayout loads a layout, and SetKeysOnOff and GetKeysOnOff move checked state
 * in and out as arrays of numeric key ids. While IsDraggable is true, mouse events from
 * MouseEventCommand and from the parent control's preview handlers drive a rubber-band rectangle
 * in DragSelectionMenuItem. On release, OnDragEndEvent checks the keys that rectangle covers and
 * passes the checked ids to KeysSelectionChangeHandler.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using static IXVEVO.Omen.Core.UI.Common.ViewModels.KeyboardControlViewModel;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    /// <summary>
    /// Keys carry their numeric id as the MenuData string, so SetKeysOnOff, GetKeysOnOff and the
    /// drag selection need every MenuData to parse as an int.
    /// </summary>
    public class KeyboardControlViewModel : BindableBase
    {
        private string _keyboardImage;
        private int _stdKeyArcRoundness;
        private SolidColorBrush _stdKeyStroke;
        private SolidColorBrush _stdKeyStrokeHover;
        private SolidColorBrush _stdKeyStrokeChecked;
        private double _stdKeyStrokeThickness;
        private double _stdKeyStrokeThicknessHover;
        private double _stdKeyStrokeThicknessChecked;
        /// <summary>
        /// Added to each key rectangle's Left and Top in OnDragEndEvent, so key hit areas line up
        /// with drag coordinates measured in the parent control.
        /// </summary>
        private Thickness _keyboardMargin = new Thickness(0, 0, 0, 0);
        public Thickness KeyboardMargin
        {
            get => _keyboardMargin;
            set => SetProperty(ref _keyboardMargin, value);
        }
        public string KeyboardImage
        {
            get => _keyboardImage;
            set => SetProperty(ref _keyboardImage, value);
        }

        public int StdKeyArcRoundness
        {
            get => _stdKeyArcRoundness;
            set => SetProperty(ref _stdKeyArcRoundness, value);
        }

        public SolidColorBrush StdKeyStroke
        {
            get => _stdKeyStroke;
            set => SetProperty(ref _stdKeyStroke, value);
        }

        public SolidColorBrush StdKeyStrokeHover
        {
            get => _stdKeyStrokeHover;
            set => SetProperty(ref _stdKeyStrokeHover, value);
        }

        public SolidColorBrush StdKeyStrokeChecked
        {
            get => _stdKeyStrokeChecked;
            set => SetProperty(ref _stdKeyStrokeChecked, value);
        }

        public double StdKeyStrokeThickness
        {
            get => _stdKeyStrokeThickness;
            set => SetProperty( ref _stdKeyStrokeThickness, value);
        }

        public double StdKeyStrokeThicknessHover
        {
            get => _stdKeyStrokeThicknessHover;
            set => SetProperty(ref _stdKeyStrokeThicknessHover, value);
        }

        public double StdKeyStrokeThicknessChecked
        {
            get => _stdKeyStrokeThicknessChecked;
            set => SetProperty(ref _stdKeyStrokeThicknessChecked, value);
        }

        private ObservableCollection<KeyboardKeyMenuItem> _keyCollection;
        public ObservableCollection<KeyboardKeyMenuItem> KeyCollection
        {
            get
            {
                // Created on first read, so callers can add or enumerate keys before any layout is
                // set.
                if (_keyCollection == null)
                {
                    _keyCollection = new ObservableCollection<KeyboardKeyMenuItem>();
                }
                return _keyCollection;
            }
            set => SetProperty(ref _keyCollection, value);
        }

        private DelegateCommand<RoutedEventArgs> _keyCollectionRightClickCommand = null;
        public DelegateCommand<RoutedEventArgs> KeyCollectionRightClickCommand
        {
            get
            {
                if (_keyCollectionRightClickCommand == null)
                {
                    _keyCollectionRightClickCommand = new DelegateCommand<RoutedEventArgs>(KeyCollectionRightClick);
                }
                return _keyCollectionRightClickCommand;
            }
        }

        /// <summary>
        /// Marks the right-click as handled so it travels no further up the element tree; nothing
        /// else happens.
        /// </summary>
        private void KeyCollectionRightClick(RoutedEventArgs param)
        {
            param.Handled = true;
        }
        /// <summary>
        /// Called with the ids of all checked keys, the same array GetKeysOnOff returns, after each
        /// drag selection.
        /// </summary>
        public delegate void KeysSelectionChange(int[] bitmap);
        public KeysSelectionChange KeysSelectionChangeHandler;
        private bool _isDraggable = false;
        public bool IsDraggable
        {
            get => _isDraggable;
            set
            {
                SetProperty(ref _isDraggable, value);
                // Turning dragging on or off also turns every current key's MenuEnabled on or off.
                EnableAllKeys(value);
            }
        }
        /// <summary>
        /// Target of TranslatePoint in OnMouseEvent; all drag points are in this element's
        /// coordinates.
        /// </summary>
        private FrameworkElement _parentControl;

        public KeyboardControlViewModel()
        { }

        /// <summary>
        /// Hooks the parent's preview move and left-button-up events, so a drag that leaves the key
        /// area still updates and ends. With a null parent, neither the hooks nor the callback are
        /// registered.
        /// </summary>
        public KeyboardControlViewModel(FrameworkElement parentControl, KeysSelectionChange callback):this()
        {
            if (parentControl != null)
            {
                _parentControl = parentControl;
                _parentControl.PreviewMouseMove += OnParentMouseEvent;
                _parentControl.PreviewMouseLeftButtonUp += OnParentMouseEvent;
                KeysSelectionChangeHandler += callback;
            }
        }

        private void EnableAllKeys(bool enabled = true)
        {
            foreach (KeyboardKeyMenuItem key in KeyCollection)
            {
                key.MenuEnabled = enabled;
            }
        }

        /// <summary>
        /// Replaces the keys with copies of layout and keeps the checked state of any key whose
        /// MenuData also existed before; new keys start unchecked. Example: old "5" checked, new
        /// layout "5" and "6" gives "5" checked and "6" unchecked.
        /// </summary>
        public void SetKeyboardLayout(KeyboardKeyMenuItem[] layout)
        {
            // keep user selected information
            var oldkeyinfo = new Dictionary<string, bool>();
            foreach (var key in KeyCollection)
            {
                // Add throws on a repeated MenuData, so the current keys need distinct MenuData
                // values.
                oldkeyinfo.Add(key.MenuData, key.MenuChecked);
            }

            KeyCollection.Clear();
            foreach (var key in layout)
            {
                // The initializer sets MenuPoints before MenuRectList, so the source key's rect
                // list replaces whatever the MenuPoints setter derived on the new item.
                KeyCollection.Add(new KeyboardKeyMenuItem()
                {
                    MenuName = key.MenuName,
                    MenuData = key.MenuData,
                    MenuEnabled = false,
                    MenuChecked = oldkeyinfo.ContainsKey(key.MenuData) ? oldkeyinfo[key.MenuData] : false,
                    MenuImageX = key.MenuImageX,
                    MenuImageY = key.MenuImageY,
                    MenuImage = key.MenuImage,
                    MenuPoints = key.MenuPoints,
                    MenuRectList = key.MenuRectList,
                    MenuFill = key.MenuFill,
                    MenuFillHover = key.MenuFillHover,
                    MenuFillChecked = key.MenuFillChecked
                });
            }

            // Keys are created disabled and then enabled to match IsDraggable.
            EnableAllKeys(IsDraggable);
        }

        /// <summary>
        /// bitmap holds key ids, not bits. With {3, 7}, keys whose MenuData is "3" or "7" become
        /// checked and all others unchecked; an empty array unchecks every key.
        /// </summary>
        public void SetKeysOnOff(int[] bitmap)
        {
            foreach (var key in KeyCollection)
            {
                int keyid = int.Parse(key.MenuData);
                key.MenuChecked = bitmap.Contains(keyid);
            }
        }

        /// <summary>
        /// Returns the ids of checked keys in KeyCollection order, or an empty array if none are
        /// checked.
        /// </summary>
        public int[] GetKeysOnOff()
        {
            List<int> selectedList = new List<int>();
            foreach (var key in KeyCollection)
            {
                if (key.MenuChecked)
                {
                    int onid = int.Parse(key.MenuData);
                    selectedList.Add(onid);
                }
            }
            return selectedList.ToArray();
        }

        /// <summary>
        /// Elements that took mouse capture on button down; all of them are released on button up.
        /// </summary>
        private List<UIElement> _mouseCaptureList = new List<UIElement>();
        private bool _isMouseDragging;
        private Point _mouseDownPoint;
        /// <summary>
        /// Rubber-band rectangle shown while dragging; it is created hidden on first read.
        /// </summary>
        private IMenuItem _dragSelectionMenuItem;
        public IMenuItem DragSelectionMenuItem 
        { 
            get
            {
                if (_dragSelectionMenuItem == null)
                {
                    _dragSelectionMenuItem = new KBLightingMenuItem()
                    {
                        MenuVisibility = false
                    };
                }
                return _dragSelectionMenuItem;
            }
            set => SetProperty(ref _dragSelectionMenuItem, value);
        }

        private DelegateCommand<RoutedEventArgs> _mouseEventCommand = null;
        public DelegateCommand<RoutedEventArgs> MouseEventCommand
        {
            get
            {
                if (_mouseEventCommand == null)
                {
                    _mouseEventCommand = new DelegateCommand<RoutedEventArgs>(OnMouseEvent);
                }
                return _mouseEventCommand;
            }
        }

        /// <summary>
        /// Acts only while IsDraggable, and accepts both the bubbling and preview form of each
        /// event by comparing event names. The pointer is translated into _parentControl
        /// coordinates, so presses on a key and moves reported by the parent share one space.
        /// </summary>
        public void OnMouseEvent(RoutedEventArgs args)
        {
            if (IsDraggable)
            {
                var mouseargs = args as MouseEventArgs;
                var eventsource = mouseargs.Source as UIElement;
                var mousepoint = mouseargs.GetPosition(eventsource);
                mousepoint = eventsource.TranslatePoint(mousepoint, _parentControl);
                var draggableitem = DragSelectionMenuItem as KBLightingMenuItem;
                if (args.RoutedEvent.Name == UIElement.MouseLeftButtonDownEvent.Name || args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonDownEvent.Name)
                {
                    // Press: remember the start point, show a zero-size rectangle there and
                    // capture the mouse so later moves and the release come to this element.
                    _isMouseDragging = true;
                    _mouseDownPoint = mousepoint;
                    draggableitem.MenuLeft = 0;
                    draggableitem.MenuTop = 0;
                    draggableitem.MenuWidth = 0;
                    draggableitem.MenuHeight = 0;
                    draggableitem.MenuVisibility = true;
                    mouseargs.Handled = true;
                    _mouseCaptureList.Add(eventsource);
                    eventsource.CaptureMouse();
                }
                else if (args.RoutedEvent.Name == UIElement.MouseMoveEvent.Name || args.RoutedEvent.Name == UIElement.PreviewMouseMoveEvent.Name)
                {
                    if (_isMouseDragging)
                    {
                        // Normalizes so width and height are never negative: down at (50, 40) with
                        // the pointer at (20, 70) gives left 20, top 40, width 30, height 30.
                        draggableitem.MenuLeft = Math.Min(_mouseDownPoint.X, mousepoint.X);
                        draggableitem.MenuWidth = Math.Abs(mousepoint.X - _mouseDownPoint.X);
                        draggableitem.MenuTop = Math.Min(_mouseDownPoint.Y, mousepoint.Y);
                        draggableitem.MenuHeight = Math.Abs(mousepoint.Y - _mouseDownPoint.Y);
                        mouseargs.Handled = true;
                    }
                }
                else if (args.RoutedEvent.Name == UIElement.MouseLeftButtonUpEvent.Name || args.RoutedEvent.Name == UIElement.PreviewMouseLeftButtonUpEvent.Name)
                {
                    if (_isMouseDragging)
                    {
                        // Release: hide the rectangle and apply the same normalized rectangle as
                        // the selection.
                        _isMouseDragging = false;
                        draggableitem.MenuVisibility = false;
                        var selection = new Rect(
                            Math.Min(_mouseDownPoint.X, mousepoint.X),
                            Math.Min(_mouseDownPoint.Y, mousepoint.Y),
                            Math.Abs(mousepoint.X - _mouseDownPoint.X),
                            Math.Abs(mousepoint.Y - _mouseDownPoint.Y));
                        OnDragEndEvent(selection);
                        mouseargs.Handled = true;
                    }

                    // Captures are released on every left-button release, even one with no drag in
                    // progress.
                    foreach(var mouseCapture in _mouseCaptureList)
                    {
                        mouseCapture.ReleaseMouseCapture();
                    }
                    _mouseCaptureList.Clear();
                }
            }
        }

        /// <summary>
        /// Forwards the parent's preview move and release events into OnMouseEvent.
        /// </summary>
        private void OnParentMouseEvent(object sender, MouseEventArgs e)
        {
            var originalsource = sender as IInputElement;
            var position = e.GetPosition(originalsource);
            OnMouseEvent(e);
        }

        /// <summary>
        /// Without Ctrl, a key is checked exactly when any of its rectangles meets the selection.
        /// With either Ctrl key down, keys that meet it toggle and the rest keep their state. A
        /// click with no movement gives a zero-size selection, which still meets the key it lies
        /// in.
        /// </summary>
        private void OnDragEndEvent(Rect selection)
        {
            bool mulitKey = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            foreach (var key in KeyCollection)
            {
                bool selected = false;
                foreach (var keyrect in key.MenuRectList)
                {
                    // Shifts each key rectangle by KeyboardMargin's Left and Top; width and height
                    // are unchanged.
                    Rect keyWithMargin = new Rect(keyrect.Left + KeyboardMargin.Left, keyrect.Top + KeyboardMargin.Top, keyrect.Width, keyrect.Height);
                    if (keyWithMargin.IntersectsWith(selection))
                    {
                        selected = true;
                        break;
                    }
                }
                if (!mulitKey)
                {
                    key.MenuChecked = selected;

                }
                else if (selected)
                {
                    key.MenuChecked = !key.MenuChecked;
                }  
            }
            // The callback receives the full checked set, not only the keys this drag changed.
            if (KeysSelectionChangeHandler != null)
            {
                KeysSelectionChangeHandler(GetKeysOnOff());
            }
            
        }
    }

    // KeyboardKeyMenuItem
    public class KeyboardKeyMenuItem : MenuItem
    {
        public KeyboardKeyMenuItem() { }
        /// <summary>
        /// points is parsed by PointCollection.Parse, for example "10,20 40,20 40,50 10,50".
        /// Because MenuPoints is set first, a non-null rects replaces the rectangle derived from
        /// four points, while a null rects keeps it.
        /// </summary>
        public KeyboardKeyMenuItem(string name, string data, string points, List<Rect> rects = null, double imageX = 0, double imageY = 0, string image = "")
        {
            MenuName = name;
            MenuData = data;
            MenuPoints = PointCollection.Parse(points);
            if (rects != null)
            {
                MenuRectList = rects;
            }
            MenuImageX = imageX;
            MenuImageY = imageY;
            MenuImage = image;
        }

        /// <summary>
        /// Runs the previous constructor, then sets the normal, hover and checked fills.
        /// </summary>
        public KeyboardKeyMenuItem(string name, string data, string points, SolidColorBrush fill, SolidColorBrush fillHover, SolidColorBrush fillChecked, 
            List<Rect> rects = null, double imageX = 0, double imageY = 0, string image = "") : this(name, data, points, rects, imageX, imageY, image)
        {
            MenuFill = fill;
            MenuFillHover = fillHover;
            MenuFillChecked = fillChecked;
        }

        private PointCollection _menuPoints;
        private List<Rect> _menuRectList;
        private double _menuImageX;
        private double _menuImageY;
        private SolidColorBrush _menuFill;
        private SolidColorBrush _menuFillHover;
        private SolidColorBrush _menuFillChecked;
        public virtual PointCollection MenuPoints
        {
            get => _menuPoints;
            set
            {
                SetProperty(ref _menuPoints, value);
                // With exactly four points, points 0 and 2 are taken as opposite corners, and the
                // rect list becomes their bounding box: (10,20) and (40,50) give Rect(10, 20, 30,
                // 30). Any other count leaves MenuRectList unchanged.
                if (value.Count == 4)
                {
                    MenuRectList.Clear();
                    MenuRectList.Add(new Rect(
                        Math.Min(value[0].X, value[2].X),
                        Math.Min(value[0].Y, value[2].Y),
                        Math.Abs(value[2].X - value[0].X),
                        Math.Abs(value[2].Y - value[0].Y)));
                }
            }
        }

        public virtual List<Rect> MenuRectList
        {
            // Hit rectangles used by OnDragEndEvent; created empty on first read so the MenuPoints
            // setter can always clear and add.
            get
            {
                if (_menuRectList == null)
                {
                    _menuRectList = new List<Rect>();
                }
                return _menuRectList;
            }
            set => SetProperty(ref _menuRectList, value);
        }

        public virtual double MenuImageX
        {
            get => _menuImageX;
            set => SetProperty(ref _menuImageX, value);
        }
        public virtual double MenuImageY
        {
            get => _menuImageY;
            set => SetProperty(ref _menuImageY, value);
        }
        public virtual SolidColorBrush MenuFill
        {
            get => _menuFill;
            set => SetProperty(ref _menuFill, value);
        }
        public virtual SolidColorBrush MenuFillHover
        {
            get => _menuFillHover;
            set => SetProperty(ref _menuFillHover, value);
        }
        public virtual SolidColorBrush MenuFillChecked
        {
            get => _menuFillChecked;
            set => SetProperty(ref _menuFillChecked, value);
        }
    }
}
