/*
 * Backs a four-choice picker for the FPS counter's screen corner. The constructor builds one menu
 * item per corner and indexes each in a table keyed by its location. SetFPSSelectArea writes the
 * selection into the items' checked flags, and GetCurrentFPSSelectArea reads it back from them.
 * Every item shares one click command, which only forwards to the callback passed to the
 * constructor.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class FPSCounterLocationViewModel : BindableBase
    {
        public FPSCounterLocationViewModel(FPSLocationChangeEvent fpsLocationChangeEvent)
        {
            // All four items get this same group name.
            string groupName = "groupName";

            Item_LeftTop = CreateMenuitem(FPSCounterLocation.LeftTop, groupName);
            Item_RightTop = CreateMenuitem(FPSCounterLocation.RightTop, groupName);
            Item_LeftBottom = CreateMenuitem(FPSCounterLocation.LeftBottom, groupName);
            Item_RightBottom = CreateMenuitem(FPSCounterLocation.RightBottom, groupName);

            // The table holds the same instances as the Item_ properties, so checking an item
            // through either path is seen by both.
            _fpsLocationTable.Add(FPSCounterLocation.LeftTop, Item_LeftTop);
            _fpsLocationTable.Add(FPSCounterLocation.RightTop, Item_RightTop);
            _fpsLocationTable.Add(FPSCounterLocation.LeftBottom, Item_LeftBottom);
            _fpsLocationTable.Add(FPSCounterLocation.RightBottom, Item_RightBottom);

            if (fpsLocationChangeEvent != null)
            {
                // A null callback is skipped, so clicks then raise nothing.
                _fpsLocationChangeHandler += fpsLocationChangeEvent;
            }
        }

        /// <summary>
        /// Starts true, so the control is enabled until a caller sets it otherwise.
        /// </summary>
        private bool _controlEnabled = true;
        private Models.MenuItem _item_LeftTop;
        private Models.MenuItem _item_RightTop;
        private Models.MenuItem _item_LeftBottom;
        private Models.MenuItem _item_RightBottom;
        private bool _fpsCounterVisible;
        private Prism.Commands.DelegateCommand<string> _radioClickCommand;
        private FPSLocationChangeEvent _fpsLocationChangeHandler;

        public Prism.Commands.DelegateCommand<string> RadioClickCommand
        {
            get
            {
                // Built on first read. CreateMenuitem reads this property, so all four items share
                // one command instance.
                return _radioClickCommand ?? (_radioClickCommand = new Prism.Commands.DelegateCommand<string>(RadioClick));
            }
        }

        public delegate void FPSLocationChangeEvent();

        private Dictionary<FPSCounterLocation, MenuItem> _fpsLocationTable = new Dictionary<FPSCounterLocation, MenuItem>();

        public bool ControlEnabled
        {
            get
            {
                return _controlEnabled;
            }
            set
            {
                // Prism's SetProperty raises PropertyChanged only when the value actually changes.
                SetProperty(ref _controlEnabled, value); ;
            }
        }

        public Models.MenuItem Item_LeftTop
        {
            get
            {
                return _item_LeftTop;
            }
            set
            {
                SetProperty(ref _item_LeftTop, value);
            }
        }

        public Models.MenuItem Item_RightTop
        {
            get
            {
                return _item_RightTop;
            }
            set
            {
                SetProperty(ref _item_RightTop, value);
            }
        }

        public Models.MenuItem Item_LeftBottom
        {
            get
            {
                return _item_LeftBottom;
            }
            set
            {
                SetProperty(ref _item_LeftBottom, value);
            }
        }

        public Models.MenuItem Item_RightBottom
        {
            get
            {
                return _item_RightBottom;
            }
            set
            {
                SetProperty(ref _item_RightBottom, value);
            }
        }

        public bool FPSCounterVisible
        {
            get
            {
                return _fpsCounterVisible;
            }
            set
            {
                SetProperty(ref _fpsCounterVisible, value);
            }
        }


        /// <summary>
        /// Enum.TryParse turns the checked item's MenuData, the enum name set in CreateMenuitem,
        /// back into a location.
        /// </summary>
        public FPSCounterLocation GetCurrentFPSSelectArea()
        {
            // This is the enum's zero value. It is returned as is when no item is checked.
            FPSCounterLocation fpsArea = new FPSCounterLocation();

            // Nothing stops the loop at the first match, so if several items are checked, the last
            // one in table order wins.
            foreach (MenuItem item in _fpsLocationTable.Values)
            {
                if (item.MenuChecked)
                {
                    Enum.TryParse(item.MenuData, out fpsArea);
                }
            }
            return fpsArea;
        }

        /// <summary>
        /// The int is cast with no range check.
        /// </summary>
        public void SetFPSSelectArea(int locationIndex)
        {
            FPSCounterLocation fpsArea = FPSCounterLocation.Disable;

            fpsArea = (FPSCounterLocation)locationIndex;

            //close all
            foreach (MenuItem item in _fpsLocationTable.Values)
            {
                item.MenuChecked = false;
            }

            //active one
            if (_fpsLocationTable.ContainsKey(fpsArea))
            {
                _fpsLocationTable[fpsArea].MenuChecked = true;
            }
        }

        private MenuItem CreateMenuitem(FPSCounterLocation location, string groupName)
        {
            MenuItem item = new MenuItem()
            {
                MenuName = location.ToString(),
                MenuImage = string.Empty,
                MenuChecked = false,
                MenuEnabled = true,
                MenuImagePressed = string.Empty,
                MenuData = location.ToString(),
                MenuGroupName = groupName,
                MenuCommand = RadioClickCommand,
                };
            return item;

        }

        /// <summary>
        /// The clicked item's argument is ignored. The callback gets no location and must ask this
        /// view model for the current selection.
        /// </summary>
        private void RadioClick(string obj)
        {
            _fpsLocationChangeHandler?.Invoke();
        }
    }
}
