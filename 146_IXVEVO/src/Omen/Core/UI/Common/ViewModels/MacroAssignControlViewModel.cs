/*
 * Lets the user bind one key to a recorded macro or to the default action, shown as a view in the
 * "EntireRegion" region. Navigation supplies a storage model, the macro list, a dynamic key object
 * and a launch source. OnNavigatedTo preselects the macro whose Guid matches the key's current
 * binding, or else marks Default. Picking a list item clears Default and may show a limit warning.
 * Assign and Cancel both run ExecuteAssignCommand, which on Assign passes the choice to the key
 * object, then deactivates the view and, on Assign, publishes an app-rating event.
 */
#region

using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
#endregion

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class MacroAssignControlViewModel : BindableBase, INavigationAware
    {
        private IRegionManager _regionManager;
        private ObservableCollection<AccessoryMacroItem> _macroListCollection = new ObservableCollection<AccessoryMacroItem>();

        private IMenuItem _cancelButtonMenuItem;
        private IMenuItem _assignButtonMenuItem;
        /// <summary>
        /// Filled from navigation parameters and used only to persist the selection when
        /// ExecuteAssignCommand gets storeToReg set to true.
        /// </summary>
        private IAccessoryMacroItemStorageModel _storageModel { get; set; }
        private DelegateCommand<string> _cancelButtonCommand;
        private DelegateCommand<string> _assignButtonCommand;
        private DelegateCommand<object> _selectedItemChangedCommand;
        private DelegateCommand<object> _assignDefaultCommand;
        private DelegateCommand<string> _warningMessageClickCommand;
        private string _navigationTarget;
        private object _currentView;
        /// <summary>
        /// Dynamic, so Key, MacrokeyData, AssignDefault and UpdateMacroItem are bound at run time
        /// and throw if the passed object lacks them.
        /// </summary>
        private dynamic _macroKey = null;
        private string _assignHeader;
        /// <summary>
        /// When true, Assign gives the key its default action instead of the selected macro.
        /// </summary>
        private bool _defaultChecked = false;
        private AccessoryMacroItem _selectedMacroItem;
        private IMenuItem _warningMsgItem;
        private readonly IAnalyticsService _analyticsService;

        public MacroAssignControlViewModel(IRegionManager regionManager, IAnalyticsService analyticsService)
        {
            _regionManager = regionManager;
            _analyticsService = analyticsService;

            // Reading the command properties here creates their DelegateCommands, so each menu
            // item holds the same command instance that the view can bind to.
            CancelButtonMenuItem = new MenuItem
            {
                MenuName = Properties.Resources.Text_Cancel,
                MenuCommand = CancelButtonCommand
            };

            AssignButtonMenuItem = new MenuItem
            {
                MenuName = Properties.Resources.Accessory_MacroAssign_Text_Assign,
                MenuCommand = AssignButtonCommand
            };

            // Starts hidden and is shown only by ExecuteSelectedItemChangedCommand when a macro is
            // already on three other buttons.
            WarningMessageItem = new PopupMenuItem
            {
                MenuVisibility = false,
                MenuDescription = Properties.Resources.Text_CanAssignThreeButtonPerMacro,
                MenuConfirmText = Properties.Resources.Text_GotIt,
                MenuCommand = WarningMessageClickCommand,
                MenuName = string.Empty
            };
        }

        /// <summary>
        /// Finds the first view in "EntireRegion" whose ToString contains "MacroAssignControl" and
        /// caches it; if none matches, it stays null and the search repeats on the next read.
        /// </summary>
        private object CurrentView
        {
            get
            {
                if (_currentView == null)
                {
                    var views = _regionManager.Regions["EntireRegion"].Views;
                    foreach (var modelControl in views)
                    {
                        if (modelControl.ToString().Contains("MacroAssignControl"))
                        {
                            _currentView = modelControl;
                            break;
                        }
                    }
                }

                return _currentView;
            }
        }

        public IMenuItem CancelButtonMenuItem { get => _cancelButtonMenuItem; set => SetProperty(ref _cancelButtonMenuItem, value); }
        public IMenuItem AssignButtonMenuItem { get => _assignButtonMenuItem; set => SetProperty(ref _assignButtonMenuItem, value); }
        public ObservableCollection<AccessoryMacroItem> MacroListCollection { get => _macroListCollection; set => SetProperty(ref _macroListCollection, value); }
        public string AssignHeader { get => _assignHeader; set => SetProperty(ref _assignHeader, value); }
        public string Default {  get => Properties.Resources.Accessory_MacroAssign_Text_Default; }
        public bool DefaultChecked { get => _defaultChecked; set => SetProperty(ref _defaultChecked, value); }

        public DelegateCommand<string> CancelButtonCommand => _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand<string>(ExecuteCancelButtonCommand));

        public DelegateCommand<string> AssignButtonCommand => _assignButtonCommand ?? (_assignButtonCommand = new DelegateCommand<string>(ExecuteAssignButtonCommand));

        public DelegateCommand<object> SelectedItemChangedCommand => _selectedItemChangedCommand ?? (_selectedItemChangedCommand = new DelegateCommand<object>(ExecuteSelectedItemChangedCommand));

        public DelegateCommand<object> AssignDefaultCommand => _assignDefaultCommand ?? (_assignDefaultCommand = new DelegateCommand<object>(ExecuteAssignDefaultCommand));

        public DelegateCommand<string> WarningMessageClickCommand => _warningMessageClickCommand ?? (_warningMessageClickCommand = new DelegateCommand<string>(WarningMessageClick));

        public IMenuItem WarningMessageItem { get => _warningMsgItem; set => SetProperty(ref _warningMsgItem, value); }

        /// <summary>
        /// Shared by Cancel (isSave false) and Assign (isSave true); with storeToReg true the
        /// caller regains control at the await and the rest runs after the save finishes.
        /// </summary>
        private async void ExecuteAssignCommand(bool isSave, bool storeToReg = false)
        {
            if (_selectedMacroItem != null)
            {
                // The highlight is cleared on both Assign and Cancel so the list does not keep a
                // stale mark.
                _selectedMacroItem.MenuSelected = false;

                if (isSave)
                {
                    if (storeToReg)
                    {
                        await _storageModel.SaveMacroItemAsync(_selectedMacroItem, true);
                    }

                    // With ?. a null key object skips the call, and the selection is then dropped
                    // without error.
                    if (DefaultChecked)
                    {
                        _macroKey?.AssignDefault(_selectedMacroItem);
                    }
                    else
                    {
                        _macroKey?.UpdateMacroItem(_selectedMacroItem);
                    }
                }
            }

            // Hidden here so the next opening of the view starts without the warning.
            WarningMessageItem.MenuVisibility = false;

            _regionManager.Regions["EntireRegion"].Deactivate(CurrentView);
            if (isSave)
            {
                AppRatingConditionMetEvent.Instance.Publish(AppRatingConditionType.Hardware);
            }
       }

        private void ExecuteCancelButtonCommand(string data)
        {
            ExecuteAssignCommand(false);
        }

        private void ExecuteAssignButtonCommand(string data)
        {
            ExecuteAssignCommand(true);
        }

        private void ExecuteSelectedItemChangedCommand(object data)
        {
            // A null selection leaves the current choice and Default flag untouched.
            if (data == null) return;

            DefaultChecked = false;

            _selectedMacroItem = data as AccessoryMacroItem;
            // Read without a null check, so a selection made when navigation passed no key object
            // throws here.
            var key = _macroKey.Key.ToString();
            // Example: a macro on "K1", "K2", "K3" chosen for key "K4" shows the warning; chosen
            // for "K2" it does not, since that key is already counted. The selection is kept
            // either way.
            if (_selectedMacroItem != null && _selectedMacroItem.AppliedButtons != null && _selectedMacroItem.AppliedButtons.Count == 3 && !_selectedMacroItem.AppliedButtons.Contains(key))
            {
                WarningMessageItem.MenuVisibility = true;
                MacroModel.PostResordStatuc_ExceedLimit(_analyticsService);
            }
            else
            {
                WarningMessageItem.MenuVisibility = false;
                MacroModel.PostResordStatuc_AssignFromContextMenu("N", _analyticsService);
            }
        }

        /// <summary>
        /// Does nothing when no macro is selected; otherwise unmarks it and switches Assign to the
        /// default action.
        /// </summary>
        private void ExecuteAssignDefaultCommand(object data)
        {
            if (_selectedMacroItem == null) return;

            _selectedMacroItem.MenuSelected = false;

            DefaultChecked = true;
        }

        private void WarningMessageClick(object obj)
        {
            WarningMessageItem.MenuVisibility = false;
        }

        /// <summary>Called when the implementer has been navigated to.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;

            // Every field below is reset on each navigation, since IsNavigationTarget reuses this
            // instance.
            if (!string.IsNullOrEmpty(parameters.ToString()))
            {
                _storageModel = parameters["KeyMacroStorageModel"] as IAccessoryMacroItemStorageModel;

                var macroListCollection = (ObservableCollection<AccessoryMacroItem>)parameters["MacroList"];

                MacroListCollection = macroListCollection;

                _macroKey = parameters["Macrokey"];

                // Default stays checked unless the loop below finds the key's current macro.
                DefaultChecked = true;

                _selectedMacroItem = null;

                if (_macroKey != null)
                {
                    // Only the text after the last underscore goes into the header; for a key
                    // "A_B_C" the header is the Assign text followed by "C".
                    var macroKeys = _macroKey.Key.ToString().Split('_');

                    AssignHeader = $"{Properties.Resources.Accessory_MacroAssign_Text_Assign} {macroKeys[macroKeys.Length - 1]}";

                    foreach (var targetMacroItem in MacroListCollection)
                    {
                        // If the key has no MacrokeyData the comparison is against null, so only
                        // an item with a null Guid would match.
                        if (targetMacroItem.Guid == _macroKey.MacrokeyData?.Guid)
                        {
                            _selectedMacroItem = targetMacroItem;
                            _selectedMacroItem.MenuSelected = true;
                            DefaultChecked = false;
                            break;
                        }
                    }
                }

                // Kept for the launch source; null when the parameter is absent.
                _navigationTarget = parameters["LaunchFrom"]?.ToString();
            }
        }

        /// <summary>Determines whether this instance is navigation target.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns><c>true</c> if this instance is navigation target; otherwise, <c>false</c>.</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes the region reuse this one instance for every navigation,
            // relying on OnNavigatedTo to reset its state.
            return true;
        }

        /// <summary>Called when the implementer is being navigated away from.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
