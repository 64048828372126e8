/*
 * Backs the macro key editor page with items taken almost entirely from the IMacroModel, which
 * MacrosModule registers as a singleton, so this view model and any other user of the model bind
 * to the same item instances. The constructor copies each item reference once and builds only the
 * title, the name label, the key sequence label and the name-focus command itself. EditingTextBox
 * checks the macro name as the user types, showing an error and toggling the last operation
 * button, and reports blank names to analytics. Prism navigation shows the editor on arrival and
 * hides it on leaving.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Analytics.Infrastructure;
using IXVEVO.Omen.Core.UI.Common.Consts.AccessoryGA;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.MacrosModule.Models;
using IXVEVO.Omen.MacrosModule.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.ViewModels
{
    public class MacroKeyEditorViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Set once in the constructor; every item reference below is read from it, so changes the
        /// model makes to those item objects show up here without reassignment.
        /// </summary>
        IMacroModel _macroModel;
        public MacroKeyEditorViewModel(IMacroModel model)
        {
            _macroModel = model;
            // The title style starts from the model's base description style, white at size 18,
            // and then gets font weight 500 added, so it differs from the grey size-16 labels
            // built below.
            var titleStyle = _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["WhiteColor"] as SolidColorBrush, 18, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch);
            titleStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeight.FromOpenTypeWeight(500)));
            editorTitle = _macroModel.GetIMenuItem(false, Resources.Text_Create_Macro, titleStyle, true, true, true, "", "", "");
            editorMacroName = _macroModel.GetIMenuItem(false, Resources.Text_Macro_Name, _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["WarmGreyColor"] as SolidColorBrush, 16, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch));
            keyEditorVisible = _macroModel.GetEditorPageVisible;
            // The editor is hidden at construction; only OnNavigatedTo makes it visible, and
            // OnNavigatedFrom hides it again.
            KeyEditorVisible.MenuVisibility = false;
            // The order of these buttons matters: the focus handler reads entry 1 to detect the
            // Stop text, and name checking enables or disables the last entry.
            editorOPButtons = _macroModel.GetEditorButtons;
            editorErrorMsg = _macroModel.GetEditorMessages;
            editingMacroItem = _macroModel.GetEditingItem;
            editorDelayOptionTitle = _macroModel.GetEditorDelayOptionTitle;
            delayOptionInfoButton = _macroModel.GetDelayOptionInfoBtn;
            delayOptionInfoBtnTip = _macroModel.GetDelayOptionInfoTip;
            delayRecord = _macroModel.GetDelayRecord;
            delayFixed = _macroModel.GetDelayFixed;
            delayNo = _macroModel.GetDelayNo;
            delayCustom = _macroModel.GetDelayCustom;
            // The delay option command is taken from the model rather than built here, so its
            // handler is whatever the model supplied.
            CmdOnDelayOptionsChecked = _macroModel.GetCmdOnDelayOptionsChecked;
            editorInputKeyTitle = _macroModel.GetIMenuItem(false, Resources.Text_Key_Sequence, _macroModel.GetBaseDescStyle(new Thickness(0), Application.Current.Resources["WarmGreyColor"] as SolidColorBrush, 16, TextAlignment.Left, VerticalAlignment.Center, HorizontalAlignment.Stretch));
            editorInputKeyInfoButton = _macroModel.GetInputKeyInfoBtn;
            editorInputKeyInfoBtnTip = _macroModel.GetInputKeyInfoTip;
            editorInputKeyClearBtn = _macroModel.GetInputKeyClearBtn;
            editorInputKeyUndoBtn= _macroModel.GetInputKeyUndoBtn;
            editorInputPanelFocus = _macroModel.GetInputKeyPanelFocus;
            editorInputKeyMsg = _macroModel.GetInputKeyMessage;
            editorInputPanelMask = _macroModel.GetInputPanelMask;
            recordDot= _macroModel.GetRecordDotItem;
            // The only command this view model creates itself; it either blocks editing of the
            // name or clears the placeholder name, as OnEditMacroNameGotFocus shows.
            CmdEditMacroNameGotFocus = new DelegateCommand<RoutedEventArgs>(OnEditMacroNameGotFocus);
        }

        /// <summary>
        /// The backing fields are declared nullable, but the constructor assigns all of them except
        /// editingTextBox, which the EditingTextBox getter fills.
        /// </summary>
        IMenuItem? keyEditorVisible;
        public IMenuItem KeyEditorVisible
        {
            get { return keyEditorVisible; }
            set { SetProperty(ref keyEditorVisible, value); }
        }

        IMenuItem? editorTitle;
        public IMenuItem EditorTitle
        {
            get { return editorTitle; }
            set { SetProperty(ref editorTitle, value); }
        }

        IMenuItem? editorMacroName;
        public IMenuItem EditorMacroName
        {
            get { return editorMacroName; }
            set { SetProperty(ref editorMacroName, value); }
        }

        IMenuItem? editorErrorMsg;
        public IMenuItem EditorErrorMsg
        {
            get { return editorErrorMsg; }
            set { SetProperty(ref editorErrorMsg, value); }
        }

        ObservableCollection<IMenuItem>? editorOPButtons;
        public ObservableCollection<IMenuItem> EditorOPButtons
        {
            get { return editorOPButtons; }
            set { SetProperty(ref editorOPButtons, value); }
        }

        IMacroKeyItem? editingMacroItem;
        public IMacroKeyItem EditingMacroItem
        {
            get { return editingMacroItem; }
            set { SetProperty(ref editingMacroItem, value); }
        }

        string? editingTextBox;
        public string EditingTextBox
        {
            // Each read recomputes the text from the editing item's MacroName and overwrites the
            // backing field, so the box shows the item's current name; a null MacroName reads as
            // an empty string.
            get
            {
                editingTextBox = (editingMacroItem.MacroName == null) ? string.Empty : editingMacroItem.MacroName.MenuName;
                return editingTextBox;
            }
            // Every write first clears the error message and resets the name border to
            // TitleBackgroundColor, so a corrected name loses its earlier error; then the two
            // checks run. For example, a blank name shows the blank-name message, turns the border
            // OrangishRedColor and disables the last button, while "Macro1" with three input keys
            // enables it again and "Macro1" with no keys leaves the button as it was. The value is
            // stored on the item even when blank.
            set
            {
                EditorErrorMsg.MenuVisibility = false;
                (EditingMacroItem.MacroName as MacroMenuItem).MenuBorderBrush = Application.Current.Resources["TitleBackgroundColor"] as SolidColorBrush;
                if (value.ToString().Length == 0)
                {
                    // One fresh Guid serves as the track ID for both custom dimensions, the event
                    // and the App Center log line, so they can be matched up; dimension 19 carries
                    // the module name and 67 the item's KeyItemStatus.
                    string strGuid = Guid.NewGuid().ToString();
                    EditorErrorMsg.MenuName = Resources.Text_EditorMsg_blank_name;
                    EditorErrorMsg.MenuVisibility = true;
                    (EditingMacroItem.MacroName as MacroMenuItem).MenuBorderBrush = Application.Current.Resources["OrangishRedColor"] as SolidColorBrush;
                    EditorOPButtons.Last().MenuEnabled = false;
                    AnalyticsLocator.AnalyticsService.SetCustomDimension(strGuid, 19, "Macros", false);
                    AnalyticsLocator.AnalyticsService.SetCustomDimension(strGuid, 67, EditingMacroItem.KeyItemStatus.ToString(), false);
                    AnalyticsLocator.AnalyticsService.TrackEvent(strGuid, HPAMacroCategory.CustomError.ToString(), HPAMacroAction.Displayed.ToString(), "Macro name cannot be blank", 0);
                    Core.Common.VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", @$"TrackID={strGuid}, Category={HPAMacroCategory.CustomError}, Action={HPAMacroAction.Displayed}");
                }
                // The button is enabled only when the name is non-empty and the item has at least
                // one input key; a name without keys never enables it here.
                if (value.ToString().Length > 0 && editingMacroItem.InputKeys.Count > 0)
                {
                    EditorOPButtons.Last().MenuEnabled = true;
                }                
                EditingMacroItem.MacroName.MenuName = value;
                SetProperty(ref editingTextBox, value);
            }
        }

        /// <summary>
        /// Runs when the name box gains focus. While the second operation button shows the Stop
        /// text, focus is pushed back to the previous element so the name can't be edited.
        /// Otherwise a name still equal to the placeholder text is cleared through the
        /// EditingTextBox setter, which also shows the blank-name error, disables the last button
        /// and logs the analytics event straight away.
        /// </summary>
        void OnEditMacroNameGotFocus(RoutedEventArgs obj)
        {
            if (EditorOPButtons[1].MenuName.Equals(IXVEVO.Omen.MacrosModule.Properties.Resources.Text_Stop))
            {
                (obj.Source as TextBox).MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Previous));
            }
            else
            {
                if (EditingMacroItem.MacroName.MenuName.Equals(IXVEVO.Omen.MacrosModule.Properties.Resources.Text_Enter_a_Macro_Name))
                {
                    EditingTextBox = string.Empty;
                }
            }
        }

        public DelegateCommand<RoutedEventArgs> CmdEditMacroNameGotFocus { get; set; }

        IMenuItem? editorDelayOptionTitle;
        public IMenuItem EditorDelayOptionTitle
        {
            get { return editorDelayOptionTitle; }
            set { SetProperty(ref editorDelayOptionTitle, value); }
        }      

        IMenuItem? delayOptionInfoButton;
        public IMenuItem DelayOptionInfoButton
        {
            get { return delayOptionInfoButton; }
            set { SetProperty(ref delayOptionInfoButton, value); }
        }

        IMenuItem? delayOptionInfoBtnTip;
        public IMenuItem DelayOptionInfoBtnTip
        {
            get { return delayOptionInfoBtnTip; }
            set { SetProperty(ref delayOptionInfoBtnTip, value); }
        }

        IMenuItem? delayRecord;
        public IMenuItem DelayRecord
        {
            get { return delayRecord; }
            set { SetProperty(ref delayRecord, value); }
        }

        IMenuItem? delayFixed;
        public IMenuItem DelayFixed
        {
            get { return delayFixed; }
            set { SetProperty(ref delayFixed, value); }
        }

        IMenuItem? delayNo;
        public IMenuItem DelayNo
        {
            get { return delayNo; }
            set { SetProperty(ref delayNo, value); }
        }

        IMenuItem? delayCustom;
        public IMenuItem DelayCustom
        {
            get { return delayCustom; }
            set { SetProperty(ref delayCustom, value); }
        }

        public DelegateCommand<RoutedEventArgs> CmdOnDelayOptionsChecked { get; set; }

        IMenuItem? editorInputKeyTitle;
        public IMenuItem EditorInputKeyTitle
        {
            get { return editorInputKeyTitle; }
            set { SetProperty(ref editorInputKeyTitle, value); }
        }

        IMenuItem? editorInputKeyInfoButton;
        public IMenuItem EditorInputKeyInfoButton
        {
            get { return editorInputKeyInfoButton; }
            set { SetProperty(ref editorInputKeyInfoButton, value); }
        }

        IMenuItem? editorInputKeyInfoBtnTip;
        public IMenuItem EditorInputKeyInfoBtnTip
        {
            get { return editorInputKeyInfoBtnTip; }
            set { SetProperty(ref editorInputKeyInfoBtnTip, value); }
        }

        IMenuItem? editorInputKeyClearBtn;
        public IMenuItem EditorInputKeyClearBtn
        {
            get { return editorInputKeyClearBtn; }
            set { SetProperty(ref editorInputKeyClearBtn, value); }
        }

        IMenuItem? editorInputKeyUndoBtn;
        public IMenuItem EditorInputKeyUndoBtn
        {
            get { return editorInputKeyUndoBtn; }
            set { SetProperty(ref editorInputKeyUndoBtn, value); }
        }

        IMenuItem? editorInputPanelFocus;
        public IMenuItem EditorInputPanelFocus
        {
            get { return editorInputPanelFocus; }
            set { SetProperty(ref editorInputPanelFocus, value); }
        }

        IMacroKeyDataContent? editorInputKeyMsg;
        public IMacroKeyDataContent EditorInputKeyMsg
        {
            get { return editorInputKeyMsg; }
            set { SetProperty(ref editorInputKeyMsg, value); }
        }

        IMenuItem? editorInputPanelMask;
        public IMenuItem EditorInputPanelMask
        {
            get { return editorInputPanelMask; }
            set { SetProperty(ref editorInputPanelMask, value); }
        }

        IMenuItem? recordDot;
        public IMenuItem RecordDot
        {
            get { return recordDot; }
            set { SetProperty(ref recordDot, value); }
        }

        /// <summary>
        /// Always true, so Prism reuses the existing view and this instance on every navigation to
        /// it instead of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            KeyEditorVisible.MenuVisibility = false;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The tracking task isn't awaited, so showing the editor doesn't wait on analytics;
            // the editor becomes visible right after the call starts.
            ModuleAnalyticsBase.TrackView(GaConstants.MacroKeysModule, "", true).ConfigureAwait(false);            
            KeyEditorVisible.MenuVisibility = true;
        }
    }
}
