/*
 * A keyboard-key menu item that also carries the key's codes, its assigned macro type and mode,
 * and its assignment status, all as bindable properties. Setting Status decides which key-popup
 * tip is shown: Delete when the key is assigned, and Un-assign otherwise. DeleteTip and
 * UnassignTip hold the popup models, and DeleteButtonCommand holds the popup's delete action; all
 * three are set from outside. Clone copies the key and macro data but none of the popup state.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using System.Xml.Serialization;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    //
    // Summary:
    //     Represents an item view model for a menu item typically a single keyboard key.
    public class KeyAssignedItem : AllKeysKeyMenuItem // 继承一级菜单按键类
    {
        /// <summary>
        /// Both tip flags stay false until Status is first set; after that, exactly one of them is
        /// true.
        /// </summary>
        private bool _showDeleteTip = false;
        private bool _showUnassignTip = false;
        private KeyPopViewModel _deleteTip;
        private KeyPopViewModel _unassignTip;
        private int _vKeyCode;
        private string _vKeyCodeName;
        private int _vScanCode;
        private int _macroType;
        private int _macroMode;
        private MACRO_STATUS _status;
        private bool _menuDisable = false;
        private bool _keyNameModified = false;
        /// <summary>
        /// 按键弹窗的delete按键点击
        /// </summary>
        public Prism.Commands.DelegateCommand<string> DeleteButtonCommand { get; set; }
        /// <summary>
        /// 按键弹窗的delete按键是否显示
        /// </summary>
        public bool ShowDeleteTip
        {
            get
            {
                return _showDeleteTip;
            }
            set
            {
                SetProperty(ref _showDeleteTip, value, "ShowDeleteTip");
            }
        }
        /// <summary>
        /// 按键弹窗的un-assign按键是否显示
        /// </summary>
        public bool ShowUnassignTip
        {
            get
            {
                return _showUnassignTip;
            }
            set
            {
                SetProperty(ref _showUnassignTip, value, "ShowUnassignTip");
            }
        }
        /// <summary>
        /// 按键弹窗的delete模型
        /// </summary>
        public KeyPopViewModel DeleteTip
        {
            get
            {
                return _deleteTip;
            }
            set
            {
                SetProperty(ref _deleteTip, value, nameof(DeleteTip));
            }
        }
        
        /// <summary>
        /// 按键弹窗的Un-assign模型
        /// </summary>
        public KeyPopViewModel UnassignTip
        {
            get
            {
                return _unassignTip;
            }
            set
            {
                SetProperty(ref _unassignTip, value, nameof(UnassignTip));
            }
        }
        /// <summary>
        /// This is the key code KeyboardRemapModel.AddLink and DeleteLink use as the LinkTable key.
        /// </summary>
        public int VKeyCode
        {
            get
            {
                return _vKeyCode;
            }
            set
            {
                SetProperty(ref _vKeyCode, value, nameof(VKeyCode));
            }
        }
        public string VKeyCodeName
        {
            get
            {
                return _vKeyCodeName;
            }
            set
            {
                SetProperty(ref _vKeyCodeName, value, nameof(VKeyCodeName));
            }
        }
        public int VScanCode
        {
            get
            {
                return _vScanCode;
            }
            set
            {
                SetProperty(ref _vScanCode, value, nameof(VScanCode));
            }
        }
        public int MacroType
        {
            get
            {
                return _macroType;
            }
            set
            {
                SetProperty(ref _macroType, value, nameof(MacroType));
            }
        }
        public int MacroMode
        {
            get
            {
                return _macroMode;
            }
            set
            {
                SetProperty(ref _macroMode, value, nameof(MacroMode));
            }
        }
        public MACRO_STATUS Status
        {
            get
            {
                return _status;
                
            }
            set
            {
                SetProperty(ref _status, value, nameof(Status));
                // Both flags are recomputed on every set, even when the status has not changed, so
                // they stay opposite after any Status assignment. Example: ASSIGNED gives
                // ShowDeleteTip true and ShowUnassignTip false.
                ShowDeleteTip = (_status == MACRO_STATUS.ASSIGNED);
                ShowUnassignTip = (_status != MACRO_STATUS.ASSIGNED);
            }
        }
        /// <summary>
        /// 是否禁用弹出菜单显示，主要用于实时效果预览时候⌨️按键菜单不弹出，避免遮挡
        /// </summary>
        public bool MenuDisable
        {
            get
            {
                return _menuDisable;
            }
            set
            {
                SetProperty(ref _menuDisable, value, nameof(MenuDisable));
            }
        }

        public bool KeyNameModified
        {
            get
            {
                return _keyNameModified;
            }
            set
            {
                SetProperty(ref _keyNameModified, value, nameof(KeyNameModified));
            }
        }


        /// <summary>
        /// Assigning Status through its setter also sets the copy's tip flags. DeleteTip,
        /// UnassignTip, DeleteButtonCommand, MenuDisable and KeyNameModified keep their defaults in
        /// the copy.
        /// </summary>
        public KeyAssignedItem Clone()
        {
            return new KeyAssignedItem
            {
                VKeyCode = _vKeyCode,
                VKeyCodeName = _vKeyCodeName,
                VScanCode = _vScanCode,
                MacroType = _macroType,
                MacroMode = _macroMode,
                MenuData = this.MenuData, // MenuItem 的参数，这个参数需要
                Status = _status,
            };
        }
    }
}
