/*
 * Bindable model for a voltage control with a title, a text value and a visibility flag. The up
 * and down menu items share one command, and that command steps the value by 5. The value is kept
 * as a string and is parsed to an integer on each click.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using Prism.Commands;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.OMENOverclockingModule.CPUIntel.Models
{
    public class BIOSVoltageControlVM : BindableBase
    {
        #region private field
        private bool _bIOSVoltageVisible;
        private string _controlTitle;
        private string _controlValue;
        private DelegateCommand<string> _valueButtonCommand;
        #endregion

        #region property
        public bool BIOSVoltageVisible { get => _bIOSVoltageVisible; set => SetProperty(ref _bIOSVoltageVisible, value); }
        public string ControlTitle { get => _controlTitle; set => SetProperty(ref _controlTitle, value); }
        public string ControlValue { get => _controlValue; set => SetProperty(ref _controlValue, value); }
        public IMenuItem UpButton { get; set; }
        public IMenuItem DownButton { get; set; }
        #endregion

        public BIOSVoltageControlVM()
        {
            // Reading ValueButtonCommand here creates the command on first access, so both buttons
            // bind to the same instance.
            this.UpButton = new MenuItem()
            {
                MenuImage = @"/IXVEVO.Omen.OMENOverclockingModule;component/Assets/icon-button-up-triangle.png",
                MenuCommand = ValueButtonCommand,
                MenuData = "Up"
            };
            this.DownButton = new MenuItem()
            {
                MenuImage = @"/IXVEVO.Omen.OMENOverclockingModule;component/Assets/icon-button-down-triangle.png",
                MenuCommand = ValueButtonCommand,
                MenuData = "Down"
            };
        }


        #region Event Handler
        public DelegateCommand<string> ValueButtonCommand => _valueButtonCommand ?? (_valueButtonCommand = new DelegateCommand<string>(OnValueButtonClick));
        void OnValueButtonClick(string obj)
        {
            // Any argument other than "Up" counts as down, so the value drops.
            if (obj.Equals("Up"))
            {
                // ControlValue must hold an integer string, or Convert.ToInt32 throws
                // FormatException; for example, "1200" becomes "1205".
                ControlValue = (Convert.ToInt32(ControlValue) + 5).ToString();
            }
            else
            {
                ControlValue = (Convert.ToInt32(ControlValue) - 5).ToString();
            }
        }
        #endregion

    }
}
