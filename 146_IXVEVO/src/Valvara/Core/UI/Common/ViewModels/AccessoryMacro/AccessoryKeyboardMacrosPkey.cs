/*
 * A view-model for one physical keyboard button in the macro view that takes a dragged macro item
 * and records this button's name in the item's applied-buttons list, which is capped at three
 * entries. Drops arrive through Drop, which casts the payload and hands it to UpdateMacroItem.
 * Each outcome is published on the shared UpdateMacroListEvent as AssignMacro, AssignFailed or
 * AssignDefault, and a successful assignment is also reported to analytics with the new count.
 * AssignDefault clears the bound macro data and resets the setting menu item's text and style, so
 * PkeySettingMenuItem must be set before it is called.
 */
using System.Linq;
using System.Windows.Ink;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Utilities;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Enums.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Events.AccessoryMacro;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.Properties;
using Prism.Events;
using Prism.Mvvm;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels.AccessoryMacro
{
    public class AccessoryKeyboardMacrosPkey : BindableBase, IDropableItem
    {
        private AccessoryMacroPhysicalButton _key;
        private AccessoryMacroItem _macrokeyData;
        /// <summary>
        /// Upper bound on the number of names in an item's AppliedButtons; it is checked only when
        /// this button is not already listed.
        /// </summary>
        private const int MaxAssignment = 3;
        private readonly IAnalyticsService _analyticsService;
        public AccessoryMacroPhysicalButton Key
        {
            get => _key;

            set => SetProperty(ref _key, value);
        }

        public MenuItem PkeyButtonMenuItem { get; set; }

        public PkeyMenuItem PkeySettingMenuItem { get; set; }

        public MenuItem PkeyPopupMenuItem { get; set; }

        public AccessoryMacroItem MacrokeyData
        {
            get => _macrokeyData;

            set => SetProperty(ref _macrokeyData, value);
        }

        public AccessoryKeyboardMacrosPkey(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        /// <summary>
        /// Example: with two names already listed, a drop adds this one (count 3) and publishes
        /// AssignMacro. A later drop on a fourth button publishes AssignFailed with its Key and
        /// returns before analytics. A repeat drop on a listed button skips the add but still
        /// publishes AssignMacro and reports the unchanged count.
        /// </summary>
        public void UpdateMacroItem(AccessoryMacroItem macroItem)
        {
            if (macroItem == null)
            {
                return;
            }

            // A null list is replaced with an empty collection on the caller's item, so that
            // Contains and Count below can run.
            if (macroItem.AppliedButtons == null)
            {
                macroItem.AppliedButtons = new System.Collections.ObjectModel.ObservableCollection<string>();
            }

            // The enum value's name is what AppliedButtons stores and compares, so the same button
            // always maps to the same string.
            var buttonName = Key.ToString();
            if (!macroItem.AppliedButtons.Contains(buttonName))
            {
                if (macroItem.AppliedButtons.Count < MaxAssignment)
                {
                    macroItem.AppliedButtons.Add(buttonName);
                }
                else
                {
                    // ErrorHandle
                    this.SendUpdateMacroEvent(Commands.AssignFailed, Key);
                    return;
                }
            }

            this.SendUpdateMacroEvent(Commands.AssignMacro, macroItem);
            // The count is sent as a string, e.g. "3" after the third assignment.
            MacroModel.PostResordStatuc_DragAssigned(macroItem.AppliedButtons.Count.ToString(), _analyticsService);
        }

        /// <summary>
        /// Resets only this key's own display and bound data and does not touch any item's
        /// AppliedButtons; listeners of AssignDefault receive Key and do the rest.
        /// </summary>
        public void AssignDefault(AccessoryMacroItem selectedMacroItem)
        {
            MacrokeyData = null;
            PkeySettingMenuItem.AssignTextStyle = Consts.AccessoryMacroConsts.PkeyUnassignTextStyle;
            PkeySettingMenuItem.MenuName = Resources.Accessory_MacroAssign_Text_Default;
            this.SendUpdateMacroEvent(Commands.AssignDefault, Key);
        }

        /// <summary>
        /// Every event from this class goes through here; Data holds either the Key or the macro
        /// item, depending on the command.
        /// </summary>
        private void SendUpdateMacroEvent(Commands command, object data)
        {
            OmenPubSubEventBase<UpdateMacroListEvent, UpdateMacroListEventArgs>.Instance.Publish(new UpdateMacroListEventArgs { Command = command, Data = data });
        }

        #region IDropableItem

        /// <summary>
        /// Supported data type for key drop in PKEYs
        /// </summary>
        public System.Type SupportedDataType { get { return typeof(AccessoryMacroItem); } }

        /// <summary>
        /// Only data is used here. A payload that is not an AccessoryMacroItem becomes null, and
        /// UpdateMacroItem then returns with no effect.
        /// </summary>
        public void Drop(System.Type type, object data)
        {
            this.UpdateMacroItem(data as AccessoryMacroItem);
        }
        #endregion
    }


}
