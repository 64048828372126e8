/*
 * Makes one physical keyboard key a drop target for macros. Dropping a macro adds the key's short
 * name to that macro's applied buttons, up to three keys per macro. Every outcome is announced on
 * the shared UpdateMacroListEvent: AssignMacro on success, AssignFailed when the limit is reached,
 * and AssignDefault when the key is reset. The popup class holds the menu items and data for a
 * key's popup.
 */
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Events;
using IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Models;
using PkeyMenuItem = IXVEVO.Omen.AccessoryKeyboardMacrosModule.Models.PkeyMenuItem;
using Prism.Mvvm;
using System;
	using IXVEVO.Omen.AccessoryKeyboardMacrosModule;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.ViewModels
{
    public class AccessoryKeyboardMacrosPkey : BindableBase, IDropableItem
    {
        /// <summary>
        /// This is the most buttons one macro may list in AppliedButtons before further drops fail.
        /// </summary>
        private const int MaxAssignment = 3;
        private AccessoryMacroPhysicalButton _key;
        private AccessoryMacroItem _macrokeyData;
        private readonly IAnalyticsService _analyticsService;
        public AccessoryMacroPhysicalButton Key
        {
            get { return _key; }
            set { SetProperty(ref _key, value); }
        }
        
        public MenuItem PkeyButtonMenuItem { get; set; }
        public PkeyMenuItem PkeySettingMenuItem { get; set; }
        public MenuItem PkeyPopupMenuItem { get; set; }
        public AccessoryMacroItem MacrokeyData
        {
            get { return _macrokeyData; }
            set { SetProperty(ref _macrokeyData, value); }
        }

        public AccessoryKeyboardMacrosPkey(IAnalyticsService analyticsService) {
            _analyticsService = analyticsService;
        }
        public void UpdateMacroItem(AccessoryMacroItem macroItem)
        {
            if (macroItem == null) { return; }
            if (macroItem.AppliedButtons == null)
            {
                macroItem.AppliedButtons = new ObservableCollection<string>();
            }
            // This strips the Keyboard_Woodstock type name and its underscore from the key's enum
            // name, so a key only stores its short name in the macro.
            string currentKey = this.Key.ToString().Replace(string.Format("{0}_", Core.Model.Device.Models.AccessoryEnums.AccessoryType.Keyboard_Woodstock), "");
            //To avoid duplicate removal of key in the macro
            macroItem.AppliedButtons.Remove(this.Key.ToString());
            // A key that is already listed skips the limit check and goes straight to the
            // AssignMacro publish. With three other keys already listed, a new key instead ends
            // with AssignFailed.
            if (!macroItem.AppliedButtons.Contains(currentKey))
            {
                if (macroItem.AppliedButtons.Count < MaxAssignment)
                {
                    macroItem.AppliedButtons.Add(currentKey);
                }
                else
                {
                    // The failure is only published. The macro item is left unchanged, and no
                    // analytics record is sent.
                    var macroEventArgs = new UpdateMacroListEventArgs()
                    {
                        Command = Commands.AssignFailed,
                        Data = this.Key//value dont use
                    };
                    OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(macroEventArgs);
                    return;
                }
            }
            // Listeners receive the whole macro item, including its updated AppliedButtons.
            UpdateMacroListEventArgs eventArgs = new UpdateMacroListEventArgs()
            {
                Command = Commands.AssignMacro,
                Data = macroItem
            };
            OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(eventArgs);

            // The analytics record carries the number of keys now assigned to this macro, as text.
            MacroModel.PostResordStatuc_DragAssigned(macroItem.AppliedButtons.Count.ToString(), _analyticsService);
        }

        /// <summary>
        /// This puts the key back into its unassigned display state and drops its macro. The
        /// listeners are told which key was reset.
        /// </summary>
        public void AssignDefault(AccessoryMacroItem selectedMacroItem)
        {
            this.PkeySettingMenuItem.MenuName = Properties.Resources.Text_Unassigned;
            this.PkeySettingMenuItem.AssignTextStyle = Constants.PkeyUnassignTextStyle;
            this.MacrokeyData = null;
            UpdateMacroListEventArgs eventArgs = new UpdateMacroListEventArgs()
            {
                Command = Commands.AssignDefault,
                Data = this.Key//value dont use
            };
            OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(eventArgs);
        }
        public void Drop(Type type, object data)
        {
            // Data of any other type becomes null here, and UpdateMacroItem ignores a null item.
            this.UpdateMacroItem(data as AccessoryMacroItem);
        }
        /// <summary>
        /// This tells a drag source that the key accepts only AccessoryMacroItem data.
        /// </summary>
        public Type SupportedDataType
        {
            get { return typeof(AccessoryMacroItem); }
        }
    }
    /// <summary>
    /// This holds the title, new, edit and assign menu items for a key's popup, together with the
    /// macro and the key it concerns.
    /// </summary>
    public class AccessoryKeyboardMacrosPkeyPopup
    {
        public MenuItem PopupTitleMenuItem { get; set; }
        public MenuItem PopupNewMenuItem { get; set; }
        public MenuItem PopupEditMenuItem { get; set; }
        public MenuItem PopupAssignMenuItem { get; set; }
        public AccessoryMacroItem MacrokeyData { get; set; }
        public AccessoryKeyboardMacrosPkey AssignedPkey { get; set; }
    }
}
