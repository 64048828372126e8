/*
 * Backs the OMEN key option pair on a macro page with two lazily created menu items, one for each
 * handled OmenKeyOptions value, and both run one command that carries their enum name as data.
 * Choosing an item parses that name back, stores it as the model's cached option and publishes an
 * UpdateCommonButtonEnabledStatus event. The applied option is left for a hosting view model to
 * compare and write on apply. InitialOmenKeySettings has to run after construction so that the
 * saved option is loaded and its item is checked. The constructor also picks the key image from
 * the accessory type.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Enums;
using IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.Models;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Model.Device.Models;
using AccessoryEnums = IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using System;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModuleV3.ViewModels
{
    /// <summary>
    /// OMEN Key quick key control view model
    /// </summary>
    public class OMENKeyControlViewModel : BindableBase
    {
        private MenuItem _select_OmenKey;
        private MenuItem _select_ScrollLock;
        private string _omenKeyImgPath;
        private TooltipControlViewModel _omenKeyOptionsToolTip;
        private DelegateCommand<string> _omenKeySelectCommand;
        /// <summary>
        /// This model is shared with the hosting view model, which reads CachedOmenKeyOption and
        /// AppliedOmenKeyOption when applying.
        /// </summary>
        private AccessoryKeyboardMacrosV3ControlModel _model;

        private DelegateCommand<string> OmenKeySelectCommand
        {
            // The command is created on first use and then reused, so both menu items hold the
            // same command instance.
            get { return _omenKeySelectCommand ?? (_omenKeySelectCommand = new DelegateCommand<string>(OmenKeyRadioButtonSelect)); }
        }

        #region Properties
        public MenuItem Select_OmenKey
        {
            get
            {
                if (_select_OmenKey == null)
                {
                    // MenuData holds the enum name so that OmenKeyRadioButtonSelect can turn it
                    // back into a value with Enum.Parse.
                    _select_OmenKey = new MenuItem()
                    {
                        MenuData = OmenKeyOptions.OmenKey.ToString(),
                        MenuCommand = OmenKeySelectCommand,
                    };
                }
                return _select_OmenKey;
            }
            set { SetProperty(ref _select_OmenKey, value); }
        }

        public MenuItem Select_ScrollLock
        {
            get
            {
                if (_select_ScrollLock == null)
                {
                    _select_ScrollLock = new MenuItem()
                    {
                        MenuData = OmenKeyOptions.ScrollLock.ToString(),
                        MenuCommand = OmenKeySelectCommand,
                    };
                }

                return _select_ScrollLock;
            }
            set { SetProperty(ref _select_ScrollLock, value); }
        }

        public TooltipControlViewModel OmenKeyOptionsToolTip
        {
            get
            {
                if (_omenKeyOptionsToolTip == null)
                {
                    _omenKeyOptionsToolTip = new TooltipControlViewModel(
                            Resources.Text_OmenKeyOptionsToolTipInfo, PopMsgType.Normal, null, "", "", "");
                    _omenKeyOptionsToolTip.TipButton.MenuEnabled = true;
                }
                return _omenKeyOptionsToolTip;
            }
            set { SetProperty(ref _omenKeyOptionsToolTip, value); }
        }

        public string OmenKeyImgPath
        {
            get { return _omenKeyImgPath; }
            set { SetProperty(ref _omenKeyImgPath, value); }
        }
        #endregion

        public OMENKeyControlViewModel(AccessoryKeyboardMacrosV3ControlModel model)
        {
            _model = model;
            // An OmenSequencer accessory gets omen-key.png, and every other accessory type gets
            // omen-keyV2.png.
            OmenKeyImgPath = AccessoryEnums.AccessoryType.OmenSequencer == model.Type ? "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/omen-key.png" : "/IXVEVO.Omen.Core.UI.Common;component/Assets/AccessoryMacro/omen-keyV2.png";
        }

        /// <summary>
        /// [WDIN-3022] Main Module fetch settings from Registry
        /// </summary>
        public void InitialOmenKeySettings()
        {
            // If the registry read returns false, the factory values are loaded instead, and
            // either way the UI is then set from AppliedOmenKeyOption.
            if (!_model.LoadSettingsFromReg(MacroSettings.OmenKey))
            {
                _model.LoadSettingsFactoryValue(MacroSettings.OmenKey);
            }
            UpdateOmenKeyOptionsUIStatus(_model.AppliedOmenKeyOption);
        }

        private void OmenKeyRadioButtonSelect(string obj)
        {
            // Enum.Parse throws for a string that is not an OmenKeyOptions name, but the menu
            // items only pass ToString() of a member, so the round trip holds. A parsed value
            // other than the two handled ones leaves the cached option unchanged but still
            // publishes the event.
            switch ((OmenKeyOptions)Enum.Parse(typeof(OmenKeyOptions), obj))
            {
                case OmenKeyOptions.OmenKey:
                    _model.CachedOmenKeyOption = OmenKeyOptions.OmenKey;
                    break;

                case OmenKeyOptions.ScrollLock:
                    _model.CachedOmenKeyOption = OmenKeyOptions.ScrollLock;
                    break;
            }
            PublishCommonButtonData();
        }

        /// <summary>
        /// Update OmenKey options UI via system
        /// </summary>
        /// <param name="option">Reg value from system</param>
        public void UpdateOmenKeyOptionsUIStatus(OmenKeyOptions option)
        {
            // Only the matching item is set to checked, and this method never unchecks the other
            // one. Any other value changes neither item.
            switch (option)
            {
                case OmenKeyOptions.OmenKey:
                    Select_OmenKey.MenuChecked = true;
                    break;

                case OmenKeyOptions.ScrollLock:
                    Select_ScrollLock.MenuChecked = true;
                    break;

                default:
                    break;
            }
        }

        private void PublishCommonButtonData()
        {
            var eventData = new EventData
            {
                AccessoryType = _model.Type,
                EventType = EventType.UpdateCommonButtonEnabledStatus
            };

            // The event carries the model's accessory type along with the event type.
            OmenPubSubEventBase<AccessoryKeyboardMacrosV3Event, EventData>.Instance.Publish(eventData);
        }
    }
}
