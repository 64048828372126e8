/*
 * Drives the key-configuration panel of the keyboard remap screen. It keeps the selected key and
 * its macro, a dropdown of assignment types, and four sub view models, one per type, looked up by
 * the type's integer value. InitConfigureView must run after construction: it builds the dropdown,
 * delete button, dialog and sub view models, then subscribes to pub-sub events for UI state, key
 * selection, macro assignment and dialog requests. Those events feed SetCurrentData and SetView,
 * which switch the active sub view model, navigate the configure region and update the assigned
 * indicator. The model's link table maps key codes to macros, and remapping is started or stopped
 * according to the UI state.
 */
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using IXVEVO.Omen.KeyboardRemapModule.Controls;
using IXVEVO.Omen.KeyboardRemapModule.Enums;
using IXVEVO.Omen.KeyboardRemapModule.Events;
using IXVEVO.Omen.KeyboardRemapModule.Models;
using IXVEVO.Omen.KeyboardRemapModule.Properties;
using IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView;
using IXVEVO.Omen.KeyboardRemapUtility;
using IXVEVO.Omen.KeyboardRemapUtility.Structure.Macros;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using static IXVEVO.Omen.KeyboardRemapModule.ViewModels.ConfigureView.SingleKeyViewModel;

namespace IXVEVO.Omen.KeyboardRemapModule.ViewModels
{
    public class KeyConfigureViewModel : MenuItem
    {
        /// <summary>
        /// Read throughout for the link table, AddLink, DeleteLink, SaveMacro and the start or stop
        /// of remapping; the same instance is handed to every sub view model.
        /// </summary>
        public IKeyboardRemapModel Model { get; set; }
        public IRegionManager RegionManager { get; set; }

        #region Commands
        DelegateCommand<ComboBoxMenuItem> _keyTypeSelectedChangeCommand;
        public DelegateCommand<ComboBoxMenuItem> KeyTypeSelectedChangeCommand => _keyTypeSelectedChangeCommand ?? (_keyTypeSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(KeyTypeSelectedChange));

        #endregion

        private ComboBoxMenuItem _keyTypeCombobox;
        public ComboBoxMenuItem KeyTypeCombobox
        {
            get { return _keyTypeCombobox; }
            set { SetProperty(ref _keyTypeCombobox, value); }
        }

        DelegateCommand<string> _deleteButtonCommand;
        public DelegateCommand<string> DeleteButtonCommand => _deleteButtonCommand ?? (_deleteButtonCommand = new DelegateCommand<string>(SelectedKeyDeleteHandler));

        TooltipControlViewModel _keyDropdownTooltip;
        public TooltipControlViewModel KeyDropdownTooltip
        {
            get { return _keyDropdownTooltip; }
            set { SetProperty(ref _keyDropdownTooltip, value); }
        }

        private MenuItem _deleteButton;
        public MenuItem DeleteButton
        {
            get { return _deleteButton; }
            set { SetProperty(ref _deleteButton, value); }
        }

        /// <summary>
        /// Indicator of whether the selected key has a macro matching the current type; several
        /// handlers below set it, and the last writer wins.
        /// </summary>
        private AssignKeyStatus _assignKeySuccessVM;
        public AssignKeyStatus AssignKeySuccessVM
        {
            get { return _assignKeySuccessVM; }
            set { SetProperty(ref _assignKeySuccessVM, value); }
        }


        /// <summary>
        /// Set only from the dropdown's selected index in KeyTypeSelectedChange; it stays NONE
        /// until the user picks a type.
        /// </summary>
        public MacroItemType KeyType { get; set; } = MacroItemType.NONE;
        /// <summary>
        /// True when the last SetCurrentData call got a key other than the cached one;
        /// KeySelectionChangeHandler reads it right afterwards so selection analytics fire once per
        /// new key.
        /// </summary>
        private bool _isKeyChange = false;

        /// <summary>
        /// Key being configured, or null when nothing is selected; its MacroType and Status are
        /// changed here when a type or macro is assigned.
        /// </summary>
        public KeyAssignedItem CacheKey { get; set; }
        /// <summary>
        /// Macro linked to CacheKey. It comes from the link table or from a newly assigned macro,
        /// and becomes null after a type change.
        /// </summary>
        public MacroItem CacheMacro { get; set; }

        /// <summary>
        /// Set at the end of InitConfigureView; SetView returns at once while it is false, because
        /// KeyTypeCombobox is only built there.
        /// </summary>
        public bool ViewInited { get; set; }

        /// <summary>
        /// Singlekey ViewModel
        /// </summary>
        private SingleKeyViewModel _singleKeyVM;
        public SingleKeyViewModel SingleKeyVM
        {
            get { return _singleKeyVM; }
            set { SetProperty(ref _singleKeyVM, value); }
        }

        /// <summary>
        /// Shortcut ViewModel
        /// </summary>
        private ShortcutViewModel _shortcutVM;
        public ShortcutViewModel ShortcutVM
        {
            get { return _shortcutVM; }
            set { SetProperty(ref _shortcutVM, value); }
        }

        /// <summary>
        /// Multikey ViewModel
        /// </summary>
        private MultiKeyViewModel _multiKeyVM;
        public MultiKeyViewModel MultiKeyVM
        {
            get { return _multiKeyVM; }
            set { SetProperty(ref _multiKeyVM, value); }
        }

        /// <summary>
        /// Mediakey ViewModel
        /// </summary>
        private MediaKeyViewModel _mediaKeyVM;
        public MediaKeyViewModel MediaKeyVM
        {
            get { return _mediaKeyVM; }
            set { SetProperty(ref _mediaKeyVM, value); }
        }

        #region Private Model Filed
        /// <summary>
        /// Last state handled by UIStateHandler, updated only after its switch, so the cases there
        /// compare against the state before the current one.
        /// </summary>
        private UIState PreviousState { get; set; } = UIState.Done;
        private ConfirmDialogControlViewModel _limitedAssignedDialogVM;
        public ConfirmDialogControlViewModel LimitedAssignedDialogVM
        {
            get
            {
                return _limitedAssignedDialogVM;
            }
            set
            {
                SetProperty(ref _limitedAssignedDialogVM, value);
            }
        }
        #endregion

        #region Contructor
        /// <summary>
        /// Stores only the model and region manager and creates the tooltip; everything the
        /// commands and handlers touch is built later by InitConfigureView.
        /// </summary>
        public KeyConfigureViewModel(IKeyboardRemapModel model, IRegionManager regionManager)
        {
            Model = model;
            RegionManager = regionManager;

            KeyDropdownTooltip = new TooltipControlViewModel(Resources.Text_KeyAssignmentOptions_0_Tooltip);
        }

        /// <summary>
        /// Initialize ConfigureView, Include DeleteButton Combobox Logic
        /// </summary>

        public void InitConfigureView()
        {
            KeyTypeCombobox = GetKeyTypeCombobox();

            DeleteButton = GetDeleteButton();

            LimitedAssignedDialogVM = InitLimitedDialogVM();

            AssignKeySuccessVM = new AssignKeyStatus();

            SingleKeyVM = new SingleKeyViewModel(Model);

            ShortcutVM = new ShortcutViewModel(Model, MacroItemType.SHORTCUT);

            MultiKeyVM = new MultiKeyViewModel(Model);

            MediaKeyVM = new MediaKeyViewModel(Model);

            // Keys are MacroItemType numbers, the same numbers SetView reads from the dropdown's
            // selected index, so index and enum value must line up for a sub view model to be
            // found; NONE has no entry.
            _vmTable = new System.Collections.Generic.Dictionary<int, BaseViewModel>();
            _vmTable.Add((int)MacroItemType.SINGLE_KEY_REMAP, SingleKeyVM);
            _vmTable.Add((int)MacroItemType.SHORTCUT, ShortcutVM);
            _vmTable.Add((int)MacroItemType.KEY_COMBINATION, MultiKeyVM);
            _vmTable.Add((int)MacroItemType.MEDIA, MediaKeyVM);


            ViewInited = true;

            // The handlers are attached only here, so none of them runs for these events until
            // InitConfigureView has been called.
            OmenPubSubEventBase<KeySelectEvents<UIState>, UIState>.Instance.Subscribe(UIStateHandler);
            OmenPubSubEventBase<KeySelectEvents<KeyAssignedItem>, KeyAssignedItem>.Instance.Subscribe(KeySelectionChangeHandler);
            OmenPubSubEventBase<KeySelectEvents<MacroItem>, MacroItem>.Instance.Subscribe(MacroAssignChangeHandler);
            OmenPubSubEventBase<KeySelectEvents<ShowDialogType>, ShowDialogType>.Instance.Subscribe(ShowShowDialogTypeHandler);
        }

        /// <summary>
        /// Starts empty and is replaced in InitConfigureView; until then the loops over its values
        /// in the delete, reload and state handlers do nothing.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, BaseViewModel> _vmTable = new System.Collections.Generic.Dictionary<int, BaseViewModel>();

        public ComboBoxMenuItem GetKeyTypeCombobox()
        {
            // The order of the four items gives them selected indexes 0 to 3, which
            // KeyTypeSelectedChange and SetView treat directly as MacroItemType values.
            return new ComboBoxMenuItem()
            {
                MenuName = Resources.Text_KeyAssignmentOptions_0,
                MenuStyle = Application.Current.Resources["ComboBoxStyle4"] as Style,
                MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle4"] as Style,
                MenuSelectionChangedCommand = KeyTypeSelectedChangeCommand,
                MenuItemsSource = new ObservableCollection<IMenuItem>()
                {
                    new MenuItem()
                    {
                        MenuName = Resources.Text_KeyAssignmentOptions_1,
                        MenuData = MacroItemType.SINGLE_KEY_REMAP.ToString(),

                    },
                    new MenuItem()
                    {
                        MenuName = Resources.Text_KeyAssignmentOptions_2,
                        MenuData = MacroItemType.SHORTCUT.ToString(),

                    },
                    new MenuItem()
                    {
                        MenuName = Resources.Text_KeyAssignmentOptions_3,
                        MenuData = MacroItemType.KEY_COMBINATION.ToString(),

                    },
                    new MenuItem()
                    {
                        MenuName = Resources.Text_KeyAssignmentOptions_4,
                        MenuData = MacroItemType.MEDIA.ToString(),

                    }
                }
            };
        }

        /// <summary>
        /// First Row to ClearAll 
        /// </summary>
        public MenuItem GetDeleteButton()
        {
            // MenuData starts empty and is rewritten with the selected key's code in
            // KeyTypeSelectedChange; the delete command ignores this argument and works on
            // CacheKey.
            return new MenuItem()
            {
                MenuCommand = DeleteButtonCommand,
                MenuData = string.Empty,
                MenuEnabled = true
            };
        }

        private ConfirmDialogControlViewModel InitLimitedDialogVM()
        {
            // A single-button notice: the left, right and close commands all run
            // LimitedDialogCheck, which only hides the dialog again.
            ConfirmDialogControlViewModel ConfirmDialogVM = new ConfirmDialogControlViewModel()
            {
                ConfirmDialogWidth = 400,
                ButtonPadding = new Thickness(0, 0, 0, 0),
                TitleText = Resources.Text_AssignTooManyKeyDialogTitle,
                ContentText = Resources.Text_AssignTooManyKeyDialogDescription,
                LeftButtonText = Resources.Text_Dialog_OK,
                LeftButtonClickCommand = new DelegateCommand<object>(LimitedDialogCheck),
                RightButtonClickCommand = new DelegateCommand<object>(LimitedDialogCheck),
                CloseButtonClickCommand = new DelegateCommand<object>(LimitedDialogCheck),
                Layout1Button = true,
                ConfirmDialogContentCollection = new ObservableCollection<MenuItem>() {
                        new MenuItem(){
                          MenuData=Resources.Text_AssignTooManyKeyDialogDescription,
                          MenuStyle=Application.Current.Resources["ConfirmDialogContentTextBlockStyle"] as Style,
                    }
                }
            };
            return ConfirmDialogVM;
        }

        private void LimitedDialogCheck(object obj)
        {
            OMENEventSource.Log.Info($"KeyConfigureViewModel LimitedDialogCheck");
            LimitedAssignedDialogVM.IsShowConfirmDialog = false;
        }

        private void ShowShowDialogTypeHandler(ShowDialogType type)
        {
            OMENEventSource.Log.Info("KeyConfigureViewModel " + type.ToString());
            // Every ShowDialogType value opens the same too-many-keys dialog; the type is only
            // logged.
            LimitedAssignedDialogVM.IsShowConfirmDialog = true;
        }

        #endregion

        #region SetDataForView
        /// <summary>
        /// Changed From UnAssigned,SingleKey,ShortCut,MultiKey,MediaKey
        /// </summary>
        private void KeyTypeSelectedChange(ComboBoxMenuItem item)
        {

            // The selected index is cast straight to MacroItemType with no range check.
            KeyType = (MacroItemType)item.MenuSelectedIndex;

            DeleteButton.MenuData = CacheKey == null ? string.Empty : CacheKey.VKeyCode.ToString();

            if (CacheKey != null)
            {
                //Macro Type Analytics
                if (!Model.LinkTable.ContainsKey(CacheKey.VKeyCode) && KeyType != MacroItemType.NONE)
                {
                    KeyboardRemapAnalytics.AssignNewMacroType(KeyType.ToString());
                }
                else if (Model.LinkTable.ContainsKey(CacheKey.VKeyCode) && Model.LinkTable[CacheKey.VKeyCode].TYPE != KeyType)
                {
                    KeyboardRemapAnalytics.EditMacroType(KeyType.ToString());
                }
                CacheKey.MacroType = (int)KeyType;
                // Computed before CacheMacro is cleared, so the indicator stays on only if the
                // cached macro already has the chosen type. Example: for a key linked to a
                // SHORTCUT macro, switching to MEDIA makes this false.
                AssignKeySuccessVM.IsAssigned = CacheMacro != null && CacheMacro.TYPE == KeyType;
                // With a key selected, AddLink below always receives a null macro after a type
                // change.
                CacheMacro = null;
            }

            // SetView recomputes the indicator: with CacheMacro now null, it turns on when the
            // linked macro's type equals the new index.
            SetView();
            Model.AddLink(CacheKey, CacheMacro);
        }

        #region DeleteAll Logic
        /// <summary>
        /// Clear All for multikey
        /// </summary>
        private void SelectedKeyDeleteHandler(string obj)
        {
            // Nothing happens without a selected key, or when the model reports that the link was
            // not deleted.
            if (CacheKey != null)
            {
                var result = Model.DeleteLink(CacheKey);
                if (result)
                {
                    KeyboardRemapAnalytics.KeyDeleteAnalytics(CacheKey.VKeyCodeName);

                    //Handle MutliKey ClearAll Command
                    if (KeyType == MacroItemType.KEY_COMBINATION)
                    {
                        // Only the multi-key view model runs its clear-all command; afterwards all
                        // four get DeleteKey.
                        MultiKeyVM.ClearAllClickCommand.Execute();
                    }

                    _vmTable.Values.ToList().ForEach(x => { x.DeleteKey(); });

                    // Two states are set in order, Done then NothingSelect, leaving the panel with
                    // no selection.
                    StateManager.Instance.SetState(UIState.Done);
                    StateManager.Instance.SetState(UIState.NothingSelect);

                }
            }

        }
        #endregion
        #endregion

        #region Handle View Data from Selected KeyCode
        /// <summary>
        /// Syncs the cached key, the dropdown index and the indicator with the selected key. A null
        /// key clears the dropdown and sets NothingSelect; any other key sets SelectedAKey after
        /// its data is loaded.
        /// </summary>
        public void SetCurrentData(KeyAssignedItem current)
        {
            _isKeyChange = false;
            if (CacheKey != current)
            {
                _isKeyChange = true;
                // CacheKey holds the result of Clone rather than the selected object, and is
                // replaced only when current differs from it.
                CacheKey = current == null ? null : current.Clone();
            }

            // Becomes null when nothing is selected, through the null-conditional access.
            SingleKeyVM.TargetKeyStr = CacheKey?.VKeyCode.ToString();

            if (current == null)
            {
                StateManager.Instance.SetState(UIState.NothingSelect);
                KeyTypeCombobox.MenuSelectedIndex = -1;
            }
            else
            {
                if (current.Status == MACRO_STATUS.ASSIGNED)
                {
                    // An ASSIGNED key missing from the link table leaves the dropdown index,
                    // CacheMacro and the indicator as they were.
                    if (Model.LinkTable.ContainsKey(current.VKeyCode))
                    {
                        CacheMacro = Model.LinkTable[current.VKeyCode];
                        // Sets the index from the macro type's number, the reverse of the cast in
                        // KeyTypeSelectedChange.
                        KeyTypeCombobox.MenuSelectedIndex = (int)CacheMacro.TYPE;
                        AssignKeySuccessVM.IsAssigned = true;
                    }
                }
                else // BIOS or NONE
                {
                    KeyTypeCombobox.MenuSelectedIndex = -1;
                    CacheMacro = null;
                    AssignKeySuccessVM.IsAssigned = false;
                }
                StateManager.Instance.SetState(UIState.SelectedAKey);
            }
        }

        /// <summary>
        /// Handle MenuSelectedIndex change then Change View
        /// </summary>
        public void SetView()
        {
            if (!ViewInited) return;

            NavigationParameters navigationParameters = new NavigationParameters();

            int cacheType = KeyTypeCombobox.MenuSelectedIndex;

            // Every sub view model is unregistered first, so afterwards at most one has its events
            // registered and is marked current; an index with no table entry leaves none active.
            _vmTable.Values.ToList().ForEach(x =>
            {
                x.UnRegisterEvent();
                x.IsCurrentView = false;
            });

            if (_vmTable.ContainsKey(cacheType))
            {
                _vmTable[cacheType].RegisterEvent();
                _vmTable[cacheType].IsCurrentView = true;
            }

            // Each type updates the tooltip and navigates "KeyConfigureRegion" to its view.
            // Without a region manager the tooltip still changes but no navigation happens; an
            // index matching no case changes neither.
            switch (KeyTypeCombobox.MenuSelectedIndex)
            {
                case (int)MacroItemType.NONE:
                    KeyDropdownTooltip.UpdateInfoPop(Resources.Text_KeyAssignmentOptions_0_Tooltip);
                    RegionManager?.RequestNavigate("KeyConfigureRegion", "UnassignControl", navigationParameters);
                    break;
                case (int)MacroItemType.SINGLE_KEY_REMAP:
                    KeyDropdownTooltip.UpdateInfoPop(Resources.Text_KeyAssignmentOptions_1_Tooltip);
                    RegionManager?.RequestNavigate("KeyConfigureRegion", "SingleKeyControl", navigationParameters);
                    break;
                case (int)MacroItemType.SHORTCUT:
                    KeyDropdownTooltip.UpdateInfoPop(Resources.Text_KeyAssignmentOptions_2_Tooltip);
                    RegionManager?.RequestNavigate("KeyConfigureRegion", "ShortcutControl", navigationParameters);
                    break;
                case (int)MacroItemType.KEY_COMBINATION:
                    KeyDropdownTooltip.UpdateInfoPop(Resources.Text_KeyAssignmentOptions_3_Tooltip);
                    RegionManager?.RequestNavigate("KeyConfigureRegion", "MultiKeyControl", navigationParameters);
                    break;
                case (int)MacroItemType.MEDIA:
                    KeyDropdownTooltip.UpdateInfoPop(Resources.Text_KeyAssignmentOptions_4_Tooltip);
                    RegionManager?.RequestNavigate("KeyConfigureRegion", "MediaKeyControl", navigationParameters);
                    break;

            }

            // With a cached macro, the indicator is on only when the linked macro has the same
            // MacroId. Without one, it turns on when the linked type matches the dropdown; for
            // example, a MEDIA link with MEDIA selected gives true. Every other case leaves it
            // unchanged.
            if (CacheKey != null)
            {
                if (Model.LinkTable.ContainsKey(CacheKey.VKeyCode))
                {
                    var macro = Model.LinkTable[CacheKey.VKeyCode];
                    if (macro != null)
                    {
                        if (CacheMacro != null)
                        {
                            AssignKeySuccessVM.IsAssigned = macro.MacroId == CacheMacro.MacroId;
                        }
                        else if ((int)macro.TYPE == KeyTypeCombobox.MenuSelectedIndex)
                        {
                            AssignKeySuccessVM.IsAssigned = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region Button Command
        public void ReloadSubVMData()
        {
            // Runs on all four sub view models; before InitConfigureView the table is empty and
            // nothing reloads.
            _vmTable.Values.ToList().ForEach(x => { x.ReloadMacroData(); });
        }

        #endregion

        #region Event SubScribe
        private void KeySelectionChangeHandler(KeyAssignedItem current)
        {
            SetCurrentData(current);
            // Analytics go out only for a non-null key that differs from the previous cached key,
            // so publishing the same key again stays silent.
            if (current != null)
            {
                if (_isKeyChange)
                {
                    KeyboardRemapAnalytics.KeySelectAnalytics(current.VKeyCodeName);
                }
            }
        }

        private void UIStateHandler(UIState state)
        {
            OMENEventSource.Log.Info("KBREMAP ConfigureVM UIStateHandler " + state.ToString());

            switch (state)
            {
                case UIState.NothingSelect:
                    MenuVisibility = false;
                    // Clearing the selection restarts remapping and publishes the profile-saved
                    // event, except after Testing, whose case has already done both.
                    if (PreviousState != UIState.Testing)
                    {
                        Model.StartRemap();
                        OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    }
                    break;
                // Both this and ConfigureKey switch the configure view and stop remapping while a
                // key is being edited; ConfigureKey also clears the indicator first.
                case UIState.SelectedAKey:
                    MenuVisibility = true;
                    SetView();
                    Model.StopRemap();
                    break;
                case UIState.ConfigureKey:
                    AssignKeySuccessVM.IsAssigned = false;
                    SetView();
                    Model.StopRemap();
                    break;
                case UIState.MakeMacros:
                    AssignKeySuccessVM.IsAssigned = false;
                    Model.StopRemap();
                    break;
                case UIState.Testing:
                    // Disposes the multi-key view model, unregisters the single-key events, starts
                    // remapping and publishes the save; the indicator comes back on when a macro
                    // is cached.
                    MultiKeyVM.DisposeCommand.Execute();
                    SingleKeyVM.UnRegisterEvent();
                    Model.StartRemap();
                    OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    if (CacheMacro != null) AssignKeySuccessVM.IsAssigned = true;
                    break;
                case UIState.Done:
                    Model.StopRemap();
                    break;
                case UIState.OGHLostFocus:
                    _vmTable.Values.ToList().ForEach(x => { x.OGHLostFocus(); });
                    // On focus loss the profile-saved event is published only when leaving one of
                    // the editing states.
                    if (PreviousState == UIState.ConfigureKey || PreviousState == UIState.MakeMacros || PreviousState == UIState.SelectedAKey)
                    {
                        OmenPubSubEventBase<ProfileSettingsSavedEvent>.Instance.Publish();
                    }
                    break;
                case UIState.OGHGetFocus:
                    _vmTable.Values.ToList().ForEach(x => { x.OGHGotFocus(); });
                    break;
                case UIState.DeleteKey:
                     _vmTable.Values.ToList().ForEach(x => { x.DeleteKey(); });
                    break;

            }
            // Same effect as always storing the state; it runs after the switch so the cases above
            // still see the previous one.
            if (PreviousState != state) PreviousState = state;
        }

        /// <summary>
        /// Saves the incoming macro, caches it, marks the selected key ASSIGNED, links the two,
        /// then announces the assigned status.
        /// </summary>
        private void MacroAssignChangeHandler(MacroItem item)
        {
            Model.SaveMacro(item);
            CacheMacro = item;
            if (CacheKey != null)
            {
                CacheKey.Status = MACRO_STATUS.ASSIGNED;
                AssignKeySuccessVM.IsAssigned = true;
            }
            Model.AddLink(CacheKey, CacheMacro);
            // The next publish uses the key-selection event this view model subscribes to. If it
            // comes back to KeySelectionChangeHandler, SetCurrentData sees the same object as
            // CacheKey, so there is no new clone and no selection analytics.
            OmenPubSubEventBase<KeySelectEvents<MACRO_STATUS>, MACRO_STATUS>.Instance.Publish(MACRO_STATUS.ASSIGNED);

            //Update Data To KeyConfig
            OmenPubSubEventBase<KeySelectEvents<KeyAssignedItem>, KeyAssignedItem>.Instance.Publish(CacheKey);

        }

        #endregion

    }
}
