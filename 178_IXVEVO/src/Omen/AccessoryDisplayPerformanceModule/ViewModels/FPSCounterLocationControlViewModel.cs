/*
 * Backs a four-choice radio group for the FPS counter position. The constructor creates one
 * MenuItem for each location except None and indexes the items by location in a dictionary. All
 * four items share one group name and one click command. A click parses the command parameter back
 * into a location and passes it to the callback given to the constructor. SetFPSSelectArea checks
 * an item from an integer, and GetCurrentFPSSelectArea reads the checked one back.
 */
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Enums;
using IXVEVO.Omen.AccessoryDisplayPerformanceModule.Models;
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;

namespace IXVEVO.Omen.AccessoryDisplayPerformanceModule.ViewModels
{
    public class FPSCounterLocationControlViewModel : BindableBase
    {
        private MenuItem _item_LeftTop = null;
        private MenuItem _item_RightTop = null;
        private MenuItem _item_LeftBottom = null;
        private MenuItem _item_RightBottom = null;
        private DelegateCommand<string> _radioClickCommand = null;
        /// <summary>
        /// Set only in the constructor. With a null callback, RadioClick still parses its argument
        /// but notifies no one.
        /// </summary>
        private FPSLocationChangeEvent _fpsLocationChangeHandler = null;
        public delegate void FPSLocationChangeEvent(FPSCounterLocation fpsLocation);

        /// <summary>
        /// Starts true, and the setter raises a change notification for the bound view.
        /// </summary>
        private bool _controlEnabled = true;

        /// <summary>
        /// 判断是否处于某某禁用状态
        /// </summary>
        public bool ControlEnabled
        {
            get
            {
                return this._controlEnabled;
            }
            set
            {
                this.SetProperty(ref this._controlEnabled, value, "ControlEnabled");
            }
        }

        /// <summary>
        /// Has no None key, so a None location matches no item.
        /// </summary>
        Dictionary<FPSCounterLocation, MenuItem> _fpsLocationTable = new Dictionary<FPSCounterLocation, MenuItem>();

        public FPSCounterLocationControlViewModel(FPSLocationChangeEvent selectChangeCallback)
        {
            // CreateMenuitem reads RadioClickCommand, which creates the command on first use, so
            // all four items share one instance.
            this.Item_LeftTop = CreateMenuitem(FPSCounterLocation.TopLeft);
            this.Item_RightTop = CreateMenuitem(FPSCounterLocation.TopRight);
            this.Item_LeftBottom = CreateMenuitem(FPSCounterLocation.BottomLeft);
            this.Item_RightBottom = CreateMenuitem(FPSCounterLocation.BottomRight);
            _fpsLocationTable.Add(FPSCounterLocation.TopLeft, this.Item_LeftTop);
            _fpsLocationTable.Add(FPSCounterLocation.TopRight, this.Item_RightTop);
            _fpsLocationTable.Add(FPSCounterLocation.BottomLeft, this.Item_LeftBottom);
            _fpsLocationTable.Add(FPSCounterLocation.BottomRight, this.Item_RightBottom);
            if (selectChangeCallback != null)
            {
                _fpsLocationChangeHandler += selectChangeCallback;
            }
        }

        public DelegateCommand<string> RadioClickCommand => this._radioClickCommand
                        ?? (this._radioClickCommand = new DelegateCommand<string>(RadioClick));

        public MenuItem Item_LeftTop
        {
            get
            {
                return this._item_LeftTop;
            }
            set
            {
                this.SetProperty(ref this._item_LeftTop, value, "Item_LeftTop");
            }
        }

        public MenuItem Item_RightTop
        {
            get
            {
                return this._item_RightTop;
            }
            set
            {
                this.SetProperty(ref this._item_RightTop, value, "Item_RightTop");
            }
        }

        public MenuItem Item_LeftBottom
        {
            get
            {
                return this._item_LeftBottom;
            }
            set
            {
                this.SetProperty(ref this._item_LeftBottom, value, "Item_LeftBottom");
            }
        }

        public MenuItem Item_RightBottom
        {
            get
            {
                return this._item_RightBottom;
            }
            set
            {
                this.SetProperty(ref this._item_RightBottom, value, "Item_RightBottom");
            }
        }

        public FPSCounterLocation GetCurrentFPSSelectArea()
        {
            FPSCounterLocation location = FPSCounterLocation.None;
            // If several items are checked, the last one enumerated wins; if none are, the result
            // stays None. A MenuData that fails to parse also yields None, because TryParse sets
            // its out value to the default.
            foreach (var item in _fpsLocationTable.Values)
            {
                if (item.MenuChecked == true)
                {
                    Enum.TryParse(item.MenuData, out location);
                }
            }
            return location;
        }

        public void SetFPSSelectArea(int locationIndex)
        {
            FPSCounterLocation location = FPSCounterLocation.None;
            // The integer is cast without a range check, so 2 checks TopRight, while 0 or 9 leave
            // every item unchecked.
            location = (FPSCounterLocation)locationIndex;
            // Clearing every item first keeps at most one item checked.
            foreach (var item in _fpsLocationTable.Values)
            {
                item.MenuChecked = false;
            }
            if (_fpsLocationTable.ContainsKey(location))
            {
                _fpsLocationTable[location].MenuChecked = true;
            }
        }

        private MenuItem CreateMenuitem(FPSCounterLocation location)
        {
            // MenuName and MenuData both hold the enum name, e.g. "BottomLeft";
            // GetCurrentFPSSelectArea parses MenuData back into a location.
            return new MenuItem()
            {
                MenuName = location.ToString(),
                MenuImage = string.Empty,
                MenuChecked = false,
                MenuEnabled = true,
                MenuImagePressed = string.Empty,
                MenuData = location.ToString(),
                MenuGroupName = PerformanceConsts.FPSCounterLocationGroupName,
                MenuCommand = this.RadioClickCommand
            };
        }

        private void RadioClick(string obj)
        {
            // Expects an enum name, or its number as text; null or unknown text throws.
            FPSCounterLocation locationFlag = (FPSCounterLocation)Enum.Parse(typeof(FPSCounterLocation), obj.ToString());
            if (_fpsLocationChangeHandler != null)
            {
                _fpsLocationChangeHandler.Invoke(locationFlag);
            }
        }
    }
}
