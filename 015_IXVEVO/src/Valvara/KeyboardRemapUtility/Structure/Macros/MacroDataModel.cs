/*
 * Holds the data behind macro editing: KeyInfoItem is a bindable row for one key or delay entry,
 * and MacroItem stores a macro's settings and its action text. KeyInfoItem raises change
 * notifications through Prism's SetProperty and carries commands that are assigned from outside.
 * MacroItem keeps the raw ';'-separated action string next to a parsed list of MacroAction steps,
 * which the string constructor and ConvertToAction fill. Because Actions is excluded from
 * Newtonsoft JSON, a deserialized item has an empty Actions until ConvertToAction is run on its
 * ActionString.
 */
using IXVEVO.Omen.KeyboardRemapUtility.Structure;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros
{
    [Serializable]
    public class KeyInfoItem : BindableBase
    {
        private bool _isKeyInfoSelected = false;
        private bool _isOpenDelPopup = false;

        private bool _isKeyDown = true;
        private string _keyName = string.Empty;
        private string _vkcode = string.Empty;
        /// <summary>
        /// These backing fields are public; assigning them directly skips the clamping below and
        /// raises no change notification.
        /// </summary>
        public string _macroDelayMS = string.Empty;
        public string _originMacroDelayMS = string.Empty;
        private bool _isSubItemEnable = false;
        private bool _isDelayTimeReady = false;
        private bool _isShowDelayOption = true;
        private bool _isDelayTimeEnabled = true;
        private KeyInfoItem _subKeyInfoItem = null;
        public bool IsKeyInfoSelected { get => _isKeyInfoSelected; set => SetProperty(ref _isKeyInfoSelected, value); }
        public bool IsKeyDown { get => _isKeyDown; set => SetProperty(ref _isKeyDown, value); }
        public bool IsOpenDelPopup { get => _isOpenDelPopup; set => SetProperty(ref _isOpenDelPopup, value); }
        public string KeyName { get => _keyName; set => SetProperty(ref _keyName, value); }
        /// <summary>
        /// Replaces line breaks with spaces so a multi-line key label shows on one line; setting
        /// KeyName raises no change for this property.
        /// </summary>
        public string KeyShowName { get { return _keyName.Replace("\n", " "); } }
        public string VKcode { get => _vkcode; set => SetProperty(ref _vkcode, value); }
        /// <summary>
        /// Clamps incoming text to the range 0 to 99999: "150" stays, empty text or "-5" becomes
        /// "0", and "250000" becomes "99999". Non-numeric text, or a number too large for an int,
        /// throws inside Convert.ToInt32 and is caught, so it becomes "0".
        /// </summary>
        public string MacroDelayMS { get => _macroDelayMS;
            set {
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) <= 0)
                    {
                        value = "0";
                    }
                    else if (Convert.ToInt32(value) > 99999) {
                        value = "99999";
                    }
                }
                catch
                {
                    value = "0";
                }
                SetProperty(ref _macroDelayMS, value);
            }
        }
        /// <summary>
        /// Uses the same clamping as MacroDelayMS, but stores into its own backing field.
        /// </summary>
        public string OriginMacroDelayMS
        {
            get => _originMacroDelayMS;
            set
            {
                try
                {
                    if (string.IsNullOrEmpty(value) || Convert.ToInt32(value) <= 0)
                    {
                        value = "0";
                    }
                    else if (Convert.ToInt32(value) > 99999)
                    {
                        value = "99999";
                    }
                }
                catch
                {
                    value = "0";
                }
                SetProperty(ref _originMacroDelayMS, value);
            }
        }
        public bool IsSubItemEnable { get => _isSubItemEnable; set => SetProperty(ref _isSubItemEnable, value); }
        public bool IsDelayTimeReady { get => _isDelayTimeReady; set => SetProperty(ref _isDelayTimeReady, value); }
        public bool IsShowDelayOption { get => _isShowDelayOption; set => SetProperty(ref _isShowDelayOption, value); }
        public bool IsDelayTimeEnabled { get => _isDelayTimeEnabled; set => SetProperty(ref _isDelayTimeEnabled, value); }
        public KeyInfoItem SubKeyInfoItem { get => _subKeyInfoItem; set => SetProperty(ref _subKeyInfoItem, value); }

        /// <summary>
        /// Each instance gets a new GUID string when it is constructed, so two rows for the same
        /// key still have distinct IDs.
        /// </summary>
        public string KeyInfoID { get; set; } = Guid.NewGuid().ToString();
        /// <summary>
        /// None of these commands is created here; each one stays null until it is assigned from
        /// outside.
        /// </summary>
        public DelegateCommand<object> KeyInfoDelCommand { get; set; }
        public DelegateCommand<object> CheckedCommand { get; set; }
        public DelegateCommand<object> UncheckedCommand { get; set; }
        public DelegateCommand<object> MouseRightButtonUpCommand { get; set; }
        public DelegateCommand<object> KeyInfoTextboxEnterKeyCommand { get; set; }
        public DelegateCommand<object> KeyInfoTextboxLostFocusCommand { get; set; }
    }

    [Serializable]
    public class MacroItem
    {
        public MacroItemType TYPE { get; set; } = MacroItemType.NONE;

        /// <summary>
        /// 1~4, 1:單鍵(長按), 2:組合鍵(單次), 3:媒體(單次), 4:單鍵(單次)
        /// </summary>
        public int Mode { get; set; } = 1;
        public int RepeatModeTimes { get; set; } = 2;
        public int FixedDelayMS { get; set; } = 300;
        public string MacroId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string ResourceId { get; set; } = string.Empty;
        /// <summary>
        /// This is the Newtonsoft attribute, so only the string fields below are stored and the
        /// parsed steps are not.
        /// </summary>
        [JsonIgnore]
        public List<MacroAction> Actions { get; set; } = new List<MacroAction>();
        public string ActionString = string.Empty;
        public string ActionStringOrigin = string.Empty;
        public int DelayMode { get; set; }
        public int IsPreDefine { get; set; }

        public int KeyScanCode { get; set; } = -1;
        public int RemapSingleKeyCode { get; set; } = -1;
        public int RemapVALVARAFunctionCode { get; set; } = -1;
        public MacroItem() { }

        /// <summary>
        /// A null or empty string returns early, leaving both strings empty and Actions as an empty
        /// list; otherwise both string copies start out equal.
        /// </summary>
        public MacroItem(string actionString)
        {
            if (string.IsNullOrEmpty(actionString))
            {
                return;
            }

            ActionString = actionString;

            ActionStringOrigin = actionString;

            ConvertToAction(actionString);
        }

        /// <summary>
        /// Builds a fresh list and swaps it in at the end, so Actions is replaced as a whole rather
        /// than appended to. Null or empty input returns early and leaves the current Actions
        /// unchanged. ActionString itself is not updated here.
        /// </summary>
        public void ConvertToAction(string actionString)
        {
            if (string.IsNullOrEmpty(actionString)) {
                return;
            }
            
            //Reset action data
            List<MacroAction> newActionList = new List<MacroAction>();
            
            // Splitting "65+;100~;65-;" gives "65+", "100~", "65-" and a trailing empty piece; the
            // empty piece is skipped, leaving three steps.
            var actions = actionString.Split(';');
            foreach (var action in actions)
            {
                if (string.IsNullOrEmpty(action))
                {
                    continue;
                }
                var act = new MacroAction(action);
                newActionList.Add(act);
            }

            Actions = newActionList;
        }
    }
}
