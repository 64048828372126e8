/*
 * View model for four radio-style menu items, one for each corner where an FPS counter can sit.
 * The constructor builds the items and maps each corner to its item in a table. All items share
 * one click command, which only calls the callback passed to the constructor. Callers set the
 * selection with SetFPSSelectArea and read it back with GetCurrentFPSSelectArea. Both methods work
 * through each item's MenuChecked flag.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.TurbulencePerformanceModule.Enums;
using Prism.Commands;
using Prism.Mvvm;

namespace IXVEVO.Omen.TurbulencePerformanceModule.ViewModels
{
    public class FPSCounterLocationControlViewModel : BindableBase
    {
        public delegate void FPSLocationChangeEvent();
        /// <summary>
        /// Each item is built before it is added to the table. A null callback is allowed: clicks
        /// then do nothing.
        /// </summary>
        public FPSCounterLocationControlViewModel(FPSLocationChangeEvent selectChangeCallback)
        {
            Item_LeftTop = CreateMenuitem(FPSCounterLocation.TopLeft);
            Item_RightTop = CreateMenuitem(FPSCounterLocation.TopRight);
            Item_LeftBottom = CreateMenuitem(FPSCounterLocation.BottomLeft);
            Item_RightBottom = CreateMenuitem(FPSCounterLocation.BottomRight);

            _fpsLocationTable.Add(FPSCounterLocation.TopLeft, Item_LeftTop);
            _fpsLocationTable.Add(FPSCounterLocation.TopRight, Item_RightTop);
            _fpsLocationTable.Add(FPSCounterLocation.BottomLeft, Item_LeftBottom);
            _fpsLocationTable.Add(FPSCounterLocation.BottomRight, Item_RightBottom);

            if (selectChangeCallback != null)
            {
                _fpsLocationChangeHandler += selectChangeCallback;
            }
        }

        /// <summary>
        /// Only the four corners are keys, so a lookup for None or any other value finds no item.
        /// </summary>
        private Dictionary<FPSCounterLocation, MenuItem> _fpsLocationTable = new Dictionary<FPSCounterLocation, MenuItem>();

        public DelegateCommand<string> RadioClickCommand
        {
            // The command is created on first access. CreateMenuitem reads this getter for every
            // item, so all four items hold the same command instance.
            get { return _radioClickCommand = _radioClickCommand ?? new DelegateCommand<string>(RadioClick); }
        }

        public bool ControlEnabled
        {
            get { return _controlEnabled; }
            set { SetProperty(ref _controlEnabled, value); }
        }

        public MenuItem Item_LeftTop
        {
            get { return _item_LeftTop; }
            set { SetProperty(ref _item_LeftTop, value); }
        }

        public MenuItem Item_RightTop
        {
            get { return _item_RightTop; }
            set { SetProperty(ref _item_RightTop, value); }
        }

        public MenuItem Item_LeftBottom
        {
            get { return _item_LeftBottom; }
            set { SetProperty(ref _item_LeftBottom, value); }
        }

        public MenuItem Item_RightBottom
        {
            get { return _item_RightBottom; }
            set { SetProperty(ref _item_RightBottom, value); }
        }

        /// <summary>
        /// Returns None when no item is checked. If several are checked, the one enumerated last
        /// wins, because each match overwrites lastSelectArea. MenuData holds the enum name, which
        /// TryParse turns back into the value.
        /// </summary>
        public FPSCounterLocation GetCurrentFPSSelectArea()
        {
            FPSCounterLocation lastSelectArea = FPSCounterLocation.None;
            foreach (MenuItem item in _fpsLocationTable.Values)
            {
                if (item.MenuChecked)
                {
                    Enum.TryParse(item.MenuData, out lastSelectArea);
                }
            }
            return lastSelectArea;
        }

        /// <summary>
        /// The integer is cast without a range check. Every item is unchecked first, so a value
        /// matching none of the corners leaves nothing checked. For example, passing the value of
        /// None makes GetCurrentFPSSelectArea return None. This method never calls RadioClick, so
        /// setting the selection programmatically does not run the callback.
        /// </summary>
        public void SetFPSSelectArea(int locationIndex)
        {
            FPSCounterLocation location = FPSCounterLocation.None;
            location = (FPSCounterLocation) locationIndex;
            foreach (MenuItem item in _fpsLocationTable.Values)
            {
                item.MenuChecked = false;
            }
            if (_fpsLocationTable.ContainsKey(location))
            {
                _fpsLocationTable[location].MenuChecked = true;
            }
        }

        private MenuItem _item_LeftTop;
        private MenuItem _item_RightTop;
        private MenuItem _item_LeftBottom;
        private MenuItem _item_RightBottom;
        private DelegateCommand<string> _radioClickCommand;
        /// <summary>
        /// The control starts out enabled.
        /// </summary>
        private bool _controlEnabled = true;


        /// <summary>
        /// MenuName and MenuData both hold the enum's name. The shared group name "LocationGroup"
        /// places all four items in one radio group.
        /// </summary>
        private MenuItem CreateMenuitem(FPSCounterLocation location)
        {
            MenuItem menu = new MenuItem
            {
                MenuName = location.ToString(),
                MenuImage = string.Empty,
                MenuChecked = false,
                MenuEnabled = true,
                MenuImagePressed = string.Empty,
                MenuData = location.ToString(),
                MenuGroupName = "LocationGroup",
                MenuCommand = RadioClickCommand,
            };
            return menu;
        }

        /// <summary>
        /// The command argument is ignored and the callback takes no arguments. A listener must
        /// call GetCurrentFPSSelectArea to learn which corner was picked.
        /// </summary>
        private void RadioClick(string obj)
        {
                 if (_fpsLocationChangeHandler != null)
            {
                _fpsLocationChangeHandler();
            }
        }

        private FPSLocationChangeEvent _fpsLocationChangeHandler;
    }
}
