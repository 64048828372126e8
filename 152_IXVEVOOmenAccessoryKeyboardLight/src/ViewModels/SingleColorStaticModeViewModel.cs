namespace IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.ViewModels
{
    using IXVEVO.Omen.Core.Common;
    using IXVEVO.Omen.Core.Common.Events;
    using IXVEVO.Omen.Core.Common.Extensions;
    using IXVEVO.Omen.Core.Common.Utilities;
    using IXVEVO.Omen.Core.Model.DataStructure.Enums;
    using IXVEVO.Omen.Core.Model.Device.Models.AccessoryEnums;
    using IXVEVO.Omen.Core.UI.Common.Enums;
    using IXVEVO.Omen.Core.UI.Common.Models;
    using MenuItem = IXVEVO.Omen.Core.UI.Common.Models.MenuItem;
    using IXVEVO.Omen.Core.UI.Common.Models.AccessoryLighting.Keyboard;
    using IXVEVO.Omen.Core.UI.Common.ViewModels;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Regions;
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Enums;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Models;
    using IXVEVO.Omen.AccessoryKeyboardLightingModuleV3.Views;

    /// <summary>
    /// SingleColorStaticModeViewModel
    /// </summary>
    public class SingleColorStaticModeViewModel : BindableBase, IBaseLightingModeViewModel
    {
         #region Private members

        private bool _isControlVisible;
        private bool _isDescriptionVisible;

        #endregion

        #region Public members

        /// <summary>
        /// Gets or sets the visibility state of the control.
        /// </summary>
        public bool IsControlVisible
        {
            get => _isControlVisible;
            set
            {
                if (value != _isControlVisible)
                {
                    // The field is set before the refresh, so the refresh and later publishing see
                    // the new visibility.
                    SetProperty(ref _isControlVisible, value);
                    UpdateUIByCached();
                    if (_model.SupportLightingPreview)
                    {
                    }
                }
            }
        }

        #endregion

        #region IBaseLightingModeViewModel methods
        /// <summary>
        /// Apply the cached settings to application settings, so user could feel the effects right away.
        /// </summary>
        public void ApplyChanges()
        {
            // The backup template is read after ApplyChanges, so it records the newly applied
            // template index.
            _model.Storage.ApplyChanges(LightingMode.Static);
            var staticSettings = _model.Storage.AppliedSettings.StaticLighting;
            var template = LightingCapabilities.StaticTemplateList[_model.Type][staticSettings.CurrentTemplateIndex];
            _model.Storage.RegSaveBackupStaticTemplate(template);
        }

        /// <summary>
        /// Reset to default.
        /// </summary>
        public void ResetToDefault()
        {
            _model.Storage.ResetToDefault(LightingMode.Static);
            UpdateUIByCached();
        }

        /// <summary>
        /// Discard user modification since last time service change
        /// </summary>
        public void DiscardChanges()
        {
            _model.Storage.DiscardChanges(LightingMode.Static);
            UpdateUIByCached();
            if (_model.SupportLightingPreview)
            {
            }
        }

        /// <summary>
        /// Set the Applied Lighting Effect to Service
        /// </summary>
        /// <param name="storeToFlash">Control whether write to Flash memory</param>
        public async Task SetAppliedLightingEffect(bool storeToFlash)
        {
            // Sends the applied settings, so unapplied key edits are not sent. A type marked in
            // AlwaysStoreToFlash goes to the flash branch even when storeToFlash is false.
            await _model.Hid.SetStaticLighting(_model.Storage.AppliedSettings.StaticLighting);

            if (storeToFlash || LightingCapabilities.AlwaysStoreToFlash[_model.Type])
            {
                // The firmware keeps Winston from writing the logo effect to flash, so the call is skipped.
                if (_model.Type != AccessoryType.Keyboard_Winston)
                {
                    await _model.Hid.StoreLightingEffectDataToFlash();
                }
            }
        }

        /// <summary>
        /// Update the UI by the data about CachedSettings
        /// </summary>
        public void UpdateUIByCached()
        {
            var staticSettings = _model.Storage.CachedSettings.StaticLighting;
            // The index is written only when it differs, so a refresh does not re-raise a template
            // change that was already handled.
            if ((TemplateComboBox as ComboBoxMenuItem).MenuSelectedIndex != staticSettings.CurrentTemplateIndex)
            {
                (TemplateComboBox as ComboBoxMenuItem).MenuSelectedIndex = staticSettings.CurrentTemplateIndex;
            }

            // KeyboardVM must resolve here, which means the static view must already be in
            // FeatureRegion. The bitmap at CurrentTemplateIndex sets which keys are lit.
            KeyboardVM.SetKeysOnOff(staticSettings.TemplateBitmapList[staticSettings.CurrentTemplateIndex]);

            // True for every template except Custom1. The same value drives both key dragging and
            // the description.
            var isCustomTemplate = LightingCapabilities.StaticTemplateList[_model.Type][staticSettings.CurrentTemplateIndex] != CommonStaticTemplate.Custom1;
            KeyboardVM.IsDraggable = isCustomTemplate;
            IsDescriptionVisible = isCustomTemplate;
        }

        /// <summary>
        /// Update keyboard VM to reset the keyboard layout as needed
        /// </summary>
        public void UpdateKeyboardLayout()
        {
            // Needs a resolved KeyboardVM, just as UpdateUIByCached does.
            KeyboardVM.SetKeyboardLayout(_model.KeyboardLayout);
        }

        /// <summary>
        /// Start the animation for preview gif (placeholder, the function execute do nothing)
        /// </summary>
        public void StartAnimation()
        {
        }

        /// <summary>
        /// Stop the animation for preview gif (placeholder, the function execute do nothing)
        /// </summary>
        public void StopAnimation()
        {
        }
        #endregion

        #region private properties and CommandHandler methods

        /// <summary>
        /// Gets or sets a value indicating whether the description area is visible.
        /// </summary>
        public bool IsDescriptionVisible
        {
            get => _isDescriptionVisible;
            set => SetProperty(ref _isDescriptionVisible, value);
        }

        #region Template

        private IMenuItem _templateComboBox;

        /// <summary>
        /// TemplateComboBox ViewModel.
        /// </summary>
        public IMenuItem TemplateComboBox
        {
            get
            {
                if (_templateComboBox == null)
                {
                    _templateComboBox = new ComboBoxMenuItem
                    {
                        MenuName = string.Empty,
                        MenuStyle = Application.Current.Resources["MeiComboBoxStyle"] as Style,
                        MenuItemContainerStyle = Application.Current.Resources["MeiComboBoxItemStyle"] as Style,
                        MenuSelectionChangedCommand = new DelegateCommand<ComboBoxMenuItem>(TemplateChange),
                        MenuEnabled = true
                    };
                    (_templateComboBox as ComboBoxMenuItem).MenuItemsSource = new System.Collections.ObjectModel.ObservableCollection<IMenuItem>();

                    foreach (var template in LightingCapabilities.StaticTemplateList[_model.Type])
                    {
                        (_templateComboBox as ComboBoxMenuItem).MenuItemsSource.Add(new MenuItem()
                        {
                            MenuName = _model.StaticTemplateTitleList[template],
                            MenuData = template.ToString(),
                            MenuVisibility = true,
                        });
                    }
                }

                return _templateComboBox;
            }
            set { SetProperty(ref _templateComboBox, value); }
        }

        private void TemplateChange(ComboBoxMenuItem param)
        {
            var cachedSettings = _model.Storage.CachedSettings.StaticLighting;
            var currentIndex = param.MenuSelectedIndex;
            // Reselecting the current template is ignored.
            if (cachedSettings.CurrentTemplateIndex != currentIndex)
            {
                var appliedSettings = _model.Storage.AppliedSettings.StaticLighting;
                // The old index is captured before CurrentTemplateIndex is reassigned, so the
                // bitmap is reverted for the template being left.
                var cachedTemplateIndex = cachedSettings.CurrentTemplateIndex;
                cachedSettings.TemplateBitmapList[cachedTemplateIndex] = appliedSettings.TemplateBitmapList[cachedTemplateIndex].JsonClone();//void change to defaul template when switch to other template
                cachedSettings.CurrentTemplateIndex = currentIndex;

                UpdateUIByCached();
                PublishCommonButtonData();
                if (_model.SupportLightingPreview)
                {
                }
            }
        }

        #endregion

        #region KeyboardVM

        private KeyboardControlViewModel _keyboardVM;

        /// <summary>
        /// Gets or sets the keyboard VM.
        /// </summary>
        public KeyboardControlViewModel KeyboardVM
        {
            get
            {
                // Created only once the static view is found in the first active view of
                // FeatureRegion. Until then the getter returns null and searches again on the next
                // access.
                if (_keyboardVM == null)
                {
                    // Find the static mode view in the active feature region view
                    var view = Utility.GetLogicalChildCollection<SingleColorStaticMode>(_regionManager.Regions["FeatureRegion"].ActiveViews.FirstOrDefault()).FirstOrDefault();
                    if (view != null)
                    {
                        _keyboardVM = new KeyboardControlViewModel(view, OnKeysSelectionChange);
                        // The starting margin comes from the model, and size changes later replace
                        // the left offset.
                        _keyboardVM.KeyboardMargin = new Thickness(_model.StaticKeyboardLeft, _model.StaticKeyboardTop, 0, 0);
                        // Draggable from the start; UpdateUIByCached then sets it for each
                        // template.
                        _keyboardVM.IsDraggable = true;
                        _model.SetKeyboardCommonProperties(_keyboardVM);
                    }
                }

                return _keyboardVM;
            }
            set { SetProperty(ref _keyboardVM, value); }
        }

        private void OnKeysSelectionChange(int[] bitmap)
        {
            var cachedSettings = _model.Storage.CachedSettings.StaticLighting;
            // The array is stored as given, becoming the current template's cached bitmap.
            cachedSettings.TemplateBitmapList[cachedSettings.CurrentTemplateIndex] = bitmap;
            PublishCommonButtonData();
        }
        #endregion
        #endregion
        #region public methods

        #endregion

        #region initialize

        public SingleColorStaticModeViewModel(IAccessoryKeyboardLightingV3ControlModel model, IRegionManager regionManager)
        {
            _model = model;
            _regionManager = regionManager;
            // Seeds both the applied and the cached static settings from the saved ones.
            var savedSettings = _model.Storage.RegLoadStaticSettings();
            _model.Storage.SetAppliedAndCachedSettingsTo(LightingMode.Static, savedSettings);
        }

        #endregion

        #region private methods

        #endregion

        #region event handler methods

        /// <summary>
        /// Handles the SizeChanged event of the UserControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SizeChangedEventArgs"/> instance containing the event data.</param>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // reset keyboard layout position for animation change to static also can work well
            KeyboardVM.KeyboardMargin = new Thickness((e.NewSize.Width - 928) / 2 + 248, KeyboardVM.KeyboardMargin.Top, 0, 0);
        }
        #endregion

        /// <summary>
        /// Publish the event of UpdateCommonButtonEnabledStatus
        /// </summary>
        private void PublishCommonButtonData()
        {
            // Publishes only while visible, so refreshes made while hidden raise no event.
            if (IsControlVisible)
            {
                var eventData = new EventData() { AccessoryType = _model.Type, EventType = Enums.EventType.UpdateCommonButtonEnabledStatus };
                OmenPubSubEventBase<AccessoryKeyboardLightingV3Event, EventData>.Instance.Publish(eventData);
            }
        }

        #region Private filed
        private readonly IAccessoryKeyboardLightingV3ControlModel _model;
        private readonly IRegionManager _regionManager;
        #endregion
    }
}
